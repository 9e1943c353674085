/*
 * Adds an inline, spreadsheet-style entry mode to the invoice form's grid. It builds a toolbar
 * above the grid and keeps a blank entry row in which a new line is typed before it is committed.
 * It also handles the keys that walk the cursor through a per-row column order. An entry row is
 * any data row whose product id cell is null. Grid handlers compute totals locally on the entry
 * row and send committed rows to RecalcRow. Programmatic cell moves set the shared bolRowGuard
 * flag, restoring the previous value afterwards so guarded calls can nest, which stops the
 * current-cell handler from starting its deferred auto-edit mid-move.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Label = System.Windows.Forms.Label;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        #region نوار ابزار زیر عنوان فاکتور

        /// <summary>
        /// Builds the strip shown above the grid; bolView only decides whether the key-hint text is
        /// filled in, while the other controls are added either way.
        /// </summary>
        private void BuildInlineBar(bool bolView)
        {
            FlowLayoutPanel pnl = new FlowLayoutPanel();
            pnl.Dock = DockStyle.Top;
            pnl.RightToLeft = RightToLeft.Yes;
            pnl.FlowDirection = FlowDirection.LeftToRight;
            pnl.WrapContents = false;
            pnl.BackColor = Color.FromArgb(239, 246, 255);
            pnl.Padding = new Padding(8, 4, 8, 4);
            // The panel is sized to the repository selector with a 40-pixel floor plus 10 for
            // padding, so a 30-pixel selector gives a 50-pixel bar.
            pnl.Height = Math.Max(ucRepositorySelect1.Height, 40) + 10;

            ucRepositorySelect1.Dock = DockStyle.None;
            ucRepositorySelect1.Margin = new Padding(4, 0, 12, 0);
            pnl.Controls.Add(ucRepositorySelect1);

            // The tax checkbox exists only when the option is on, so chkRowTax stays unassigned
            // here otherwise.
            if (clsOption.SelectTaxInSales)
            {
                chkRowTax = new CheckBox();
                chkRowTax.Text = "ارزش افزوده برای ردیف‌ها";
                chkRowTax.AutoSize = true;
                chkRowTax.Margin = new Padding(8, 12, 8, 0);
                chkRowTax.Font = new Font("Tahoma", 9.75f, FontStyle.Bold);
                chkRowTax.ForeColor = Color.FromArgb(30, 64, 120);
                pnl.Controls.Add(chkRowTax);
            }

            // Only setting 2 shows the per-row salesman combo; assigning Parent places it in the
            // flow right after its label.
            if (clsOption.SelectSalesManInSales == 2)
            {
                Label lblRow = new Label();
                lblRow.Text = "کارشناس ردیف:";
                lblRow.AutoSize = true;
                lblRow.Margin = new Padding(8, 14, 2, 0);
                pnl.Controls.Add(lblRow);
                cmbSelectSalesManInRow.Parent = pnl;
                cmbSelectSalesManInRow.Dock = DockStyle.None;
                cmbSelectSalesManInRow.Width = 150;
                cmbSelectSalesManInRow.Margin = new Padding(2, 10, 8, 0);
                cmbSelectSalesManInRow.Visible = true;
            }

            // Created hidden and empty; UpdateUnitPriceHint fills it and shows it only when there
            // is a price breakdown to display.
            lblUnitPriceHint = new Label();
            lblUnitPriceHint.AutoSize = true;
            lblUnitPriceHint.Margin = new Padding(8, 14, 8, 0);
            lblUnitPriceHint.ForeColor = Color.FromArgb(30, 64, 120);
            lblUnitPriceHint.Font = new Font("Tahoma", 9f, FontStyle.Bold);
            lblUnitPriceHint.Name = "lblUnitPriceHint";
            lblUnitPriceHint.Visible = false;
            pnl.Controls.Add(lblUnitPriceHint);

            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Margin = new Padding(16, 14, 0, 0);
            lbl.ForeColor = Color.FromArgb(71, 85, 105);
            lbl.Font = new Font("Tahoma", 9f);
            lbl.Name = "lblInlineHint";
            // The hint sections for cost source and per-unit fields are appended only when those
            // features are active, and view mode gets an empty label.
            lbl.Text = bolView ? ""
                : "F3 یا Tab : جستجوی کالا   |   مدل/کد کالا + Enter : انتخاب   |   بعد از تعداد، ردیف ثبت و ردیف جدید باز می‌شود   |   رسیدن به هر خانه (کلیک یا کلیدهای جهت) : ویرایش   |   Ctrl+Del : حذف ردیف   |   Esc : پاک کردن ردیف جاری (ردیف خالی: منوی ذخیره و خروج)" + (CostSourceEnabled ? "   |   " + CostSourceHint : "")
                + (invoiceCustomFields.Any(f => f.IsPerUnitField) ? "   |   Enter روی ستون‌های «به تعداد» : لیست مقدارها" : "");
            pnl.Controls.Add(lbl);

            pnlInlineBar = pnl;
            radGroupBox3.Controls.Add(pnl);
            // SendToBack puts the panel at the back of the z-order so it docks before the group
            // box's other docked children and sits at the top edge.
            pnl.SendToBack();
        }

        #endregion نوار ابزار زیر عنوان فاکتور

        #region ردیف ورود

        /// <summary>
        /// A data row with no product id is the row being typed; group or summary rows are excluded
        /// by the type test.
        /// </summary>
        private bool IsEntryRow(GridViewRowInfo r)
        {
            return r is GridViewDataRowInfo && r.Cells["clmProductid"].Value == null;
        }

        /// <summary>
        /// Scans from the bottom and returns the lowest entry row, or null when none exists.
        /// </summary>
        private GridViewRowInfo LastEntryRow()
        {
            for (int i = grdFactor.Rows.Count - 1; i >= 0; i--)
                if (IsEntryRow(grdFactor.Rows[i])) return grdFactor.Rows[i];
            return null;
        }

        /// <summary>
        /// Replaces every entry row with one fresh row whose total cells start at zero, then
        /// renumbers all rows.
        /// </summary>
        private void EnsureEntryRow()
        {
            bool old = bolRowGuard;
            bolRowGuard = true;
            try
            {
                // Any open editor is closed first so a half-typed value is not written into a row
                // that is about to be deleted.
                if (grdFactor.IsInEditMode) grdFactor.EndEdit();
                // Deleting runs backwards so removing a row does not shift the indices still to be
                // visited.
                for (int i = grdFactor.Rows.Count - 1; i >= 0; i--)
                    if (IsEntryRow(grdFactor.Rows[i]))
                        grdFactor.Rows[i].Delete();
                GridViewRowInfo r = grdFactor.Rows.AddNew();
                r.Cells[cTotal].Value = 0m;
                r.Cells["clmTotalAmountAfterDsicount"].Value = 0m;
                r.Cells["clmTotalTax"].Value = 0m;
                r.Cells["clmTotalAmountAnTotalTax"].Value = 0m;
                RenumberRows();
            }
            finally { bolRowGuard = old; }
        }

        private void RemoveEntryRows()
        {
            bool old = bolRowGuard;
            bolRowGuard = true;
            try
            {
                if (grdFactor.IsInEditMode) grdFactor.EndEdit();
                for (int i = grdFactor.Rows.Count - 1; i >= 0; i--)
                    if (IsEntryRow(grdFactor.Rows[i]))
                        grdFactor.Rows[i].Delete();
            }
            finally { bolRowGuard = old; }
        }

        /// <summary>
        /// The blank entry row is removed before the save runs, so it is never handed to the save
        /// logic as an invoice line.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            if (bolInlineReady) RemoveEntryRows();
            try { btnSaveJaltelin_ClickCore(sender, e); }
            finally
            {
                // The save may close the form or make the grid read-only, so a new entry row is
                // added only if the form is still alive, editable and has none left.
                if (bolInlineReady && !grdFactor.ReadOnly && LastEntryRow() == null && !this.IsDisposed)
                { EnsureEntryRow(); ClaculateTotalAmount(); }
            }
        }

        /// <summary>
        /// Writes 1-based numbers as strings in grid order, so the entry row also gets a number.
        /// </summary>
        private void RenumberRows()
        {
            for (int i = 0; i < grdFactor.Rows.Count; i++)
                grdFactor.Rows[i].Cells["clmRowNumber"].Value = (i + 1).ToString();
        }

        /// <summary>
        /// Does nothing when the grid is read-only or no entry row exists.
        /// </summary>
        private void FocusEntry()
        {
            GridViewRowInfo row = LastEntryRow();
            if (row == null || grdFactor.ReadOnly) return;
            GotoCell(row, cModel);
        }

        /// <summary>
        /// The target column may first be redirected for rows with a fixed quantity, and the guard
        /// keeps the cell change from also scheduling its own deferred edit.
        /// </summary>
        private void GotoCell(GridViewRowInfo row, string col)
        {
            col = RedirectFixedQuantity(row, col);
            bool old = bolRowGuard;
            bolRowGuard = true;
            try
            {
                if (grdFactor.IsInEditMode) grdFactor.EndEdit();
                grdFactor.Select();
                grdFactor.CurrentRow = row;
                grdFactor.CurrentColumn = grdFactor.Columns[col];
                grdFactor.TableElement.ScrollToRow(row);
                // Failures while moving or opening the editor are swallowed, leaving the cursor
                // wherever it ended up.
                grdFactor.BeginEdit();
            }
            catch (Exception) { }
            finally { bolRowGuard = old; }
        }

        /// <summary>
        /// Esc on the entry row clears both the hidden selector state and the visible cells, then
        /// returns to the model column.
        /// </summary>
        private void ClearEntryRow(GridViewRowInfo row)
        {
            ResetHiddenEntry();
            string[] vis = { cModel, cName, "clmUnit1Name", cQty, cQty2, cQty3, cPrice, cDiscP, cDiscA, cDesc };
            foreach (string c in vis)
                row.Cells[c].Value = null;
            ClearCustomCells(row);
            GotoCell(row, cModel);
        }

        /// <summary>
        /// Clears the form's product selector and text boxes, which hold the same row values
        /// outside the grid, so a cleared entry row carries no leftover product or amounts.
        /// </summary>
        private void ResetHiddenEntry()
        {
            ucProductSelect1.TblProductInstance = null;
            ucProductSelect1.ProductCountInSerial = 0m;
            ucProductSelect1.txtProductName.Text = ucProductSelect1.txtProductSerial.Text = string.Empty;
            txtQuantity.Text = txtQuantity2.Text = txtQuantity3.Text = txtUnitPrice.Text =
            txtTotalAmountProduct.Text = txtRowDescription.Text = txtRowDiscountPercent.Text =
            txtRowDiscountTotal.Text = txtTaxTotal.Text = string.Empty;
        }

        /// <summary>
        /// Deferred so it runs after focus has settled; it then either jumps to the entry row's
        /// model cell or opens the editor on the current committed cell.
        /// </summary>
        private void grdFactor_InlineEnter(object sender, EventArgs e)
        {
            this.BeginInvoke(new Action(() =>
            {
                if (grdFactor.ReadOnly || grdFactor.IsInEditMode) return;
                GridViewRowInfo r = grdFactor.CurrentRow;
                if (r == null || IsEntryRow(r))
                { FocusEntry(); return; }
                BeginEditLater(false);
            }));
        }

        /// <summary>
        /// Decides whether a cell may open its editor by itself. Per-unit columns are edited
        /// through their value list instead, and combo cells only open when allowCombo is set.
        /// </summary>
        private bool IsAutoEditCell(GridViewRowInfo row, GridViewColumn column, bool allowCombo)
        {
            if (!bolInlineReady || grdFactor.ReadOnly || row == null || column == null ||
                !(row is GridViewDataRowInfo) || column.ReadOnly || !column.IsVisible)
                return false;
            if (IsPerUnitColumn(column.Name)) return false;
            // The total of a row with a positive price comes from quantity times price, so it is
            // not opened for typing.
            if (column.Name == cTotal && ToDec(row.Cells[cPrice].Value) > 0) return false;
            return allowCombo || !(column is GridViewComboBoxColumn);
        }

        /// <summary>
        /// Checks the cell now and again when the queued call runs, because the user may have moved
        /// or the guard may be set by then.
        /// </summary>
        private void BeginEditLater(bool allowCombo)
        {
            GridViewRowInfo row = grdFactor.CurrentRow;
            GridViewColumn column = grdFactor.CurrentColumn;
            if (!IsAutoEditCell(row, column, allowCombo)) return;
            this.BeginInvoke(new Action(() =>
            {
                // Editing is also skipped when the grid has lost focus, so a deferred call cannot
                // pull the cursor back into the grid.
                if (this.IsDisposed || bolRowGuard || grdFactor.IsInEditMode || !grdFactor.ContainsFocus) return;
                if (!ReferenceEquals(grdFactor.CurrentRow, row) ||
                    !ReferenceEquals(grdFactor.CurrentColumn, column) || !IsAutoEditCell(row, column, allowCombo))
                    return;
                grdFactor.BeginEdit();
            }));
        }

        #endregion ردیف ورود

        #region راهنمای قیمت واحد و ویرایش خودکار

        /// <summary>
        /// Shows the row price split per smaller unit. For a price of 120,000 with Unit2Count 12,
        /// the second unit shows 10,000.
        /// </summary>
        private void UpdateUnitPriceHint()
        {
            if (lblUnitPriceHint == null) return;
            string hint = "";
            try
            {
                GridViewRowInfo row = grdFactor.CurrentRow;
                TblProduct prd = row == null ? null : ProductOfRow(row);
                decimal price = row == null ? 0m : ToDec(row.Cells[cPrice].Value);
                // Needs a product, a positive price and at least two unit levels in the options;
                // the third unit is added only when the options allow three.
                if (prd != null && price > 0 && clsOption.UnitCount >= 2)
                {
                    decimal unit2 = prd.Unit2Count ?? 0m;
                    decimal unit3 = prd.Unit3Count ?? 0m;
                    List<string> parts = new List<string>();
                    if (unit2 > 0)
                        parts.Add((prd.TblUnit1 != null ? prd.TblUnit1.UnitName : "واحد ۲") + " " + UnitPriceText(price / unit2));
                    if (clsOption.UnitCount >= 3 && unit3 > 0)
                        parts.Add((prd.TblUnit2 != null ? prd.TblUnit2.UnitName : "واحد ۳") + " " + UnitPriceText(price / unit3));
                    // The hint appears only if at least one smaller unit has a positive count, and
                    // it then starts with the price in the main unit.
                    if (parts.Count > 0)
                        hint = (prd.TblUnit != null ? prd.TblUnit.UnitName : "واحد") + " " + UnitPriceText(price) + "   ·   " + string.Join("   ·   ", parts.ToArray());
                }
            }
            catch (Exception) { hint = ""; }
            lblUnitPriceHint.Text = hint.Length == 0 ? "" : "قیمت هر واحد :  " + hint;
            lblUnitPriceHint.Visible = hint.Length > 0;
        }

        private static string UnitPriceText(decimal value)
        {
            // Rounds to a whole number with halves away from zero (2.5 becomes 3), groups
            // thousands with the form's culture, and passes the text through clsDigits.Convert.
            return clsDigits.Convert(Math.Round(value, 0, MidpointRounding.AwayFromZero).ToString("#,0", clsPublic.farsi_Languege_Culture));
        }

        /// <summary>
        /// The hint follows every cell change. Auto-edit is skipped during guarded moves and while
        /// custom cells are being filled, so those changes do not open editors.
        /// </summary>
        private void grdFactor_AutoEditCurrentCellChanged(object sender, CurrentCellChangedEventArgs e)
        {
            UpdateUnitPriceHint();
            if (bolRowGuard || bolFillingCustomCells) return;
            BeginEditLater(false);
        }

        /// <summary>
        /// Clicks allow combo cells to open, unlike keyboard moves.
        /// </summary>
        private void grdFactor_AutoEditCellClick(object sender, GridViewCellEventArgs e)
        {
            if (e.Row == null || e.Column == null || !(e.Row is GridViewDataRowInfo)) return;
            BeginEditLater(true);
        }

        /// <summary>
        /// Lets plain arrow keys leave a single-line text editor; Up and Down move rows at once,
        /// and it returns true only when it has handled the key itself.
        /// </summary>
        private bool HandleEditArrowKey(Keys keyData)
        {
            if (!bolInlineReady || grdFactor.ReadOnly || !grdFactor.IsInEditMode ||
                (keyData & (Keys.Shift | Keys.Control | Keys.Alt)) != 0)
                return false;
            Keys k = keyData & Keys.KeyCode;
            if (k != Keys.Up && k != Keys.Down && k != Keys.Left && k != Keys.Right) return false;
            TextBox tb = ActiveEditorTextBox();
            if (tb == null || tb.Multiline) return false;

            if (k == Keys.Up || k == Keys.Down)
            {
                MoveFromEdit(() =>
                {
                    if (k == Keys.Down) grdFactor.GridNavigator.SelectNextRow(1);
                    else grdFactor.GridNavigator.SelectPreviousRow(1);
                });
                return true;
            }

            bool left = k == Keys.Left;
            // An empty or fully selected text has no caret position to move, so Left or Right
            // moves to the neighbouring column straight away.
            if (tb.TextLength == 0 || tb.SelectionLength == tb.TextLength)
            {
                MoveColumnFromEdit(left);
                return true;
            }
            GridViewRowInfo row = grdFactor.CurrentRow;
            GridViewColumn column = grdFactor.CurrentColumn;
            int start = tb.SelectionStart, length = tb.SelectionLength;
            // Otherwise the textbox handles the key first. If the caret and selection did not
            // change, the caret was already at that edge, so the column move follows.
            this.BeginInvoke(new Action(() =>
            {
                if (this.IsDisposed || !grdFactor.IsInEditMode ||
                    !ReferenceEquals(grdFactor.CurrentRow, row) || !ReferenceEquals(grdFactor.CurrentColumn, column) ||
                    !ReferenceEquals(ActiveEditorTextBox(), tb))
                    return;
                if (tb.SelectionStart == start && tb.SelectionLength == length)
                    MoveColumnFromEdit(left);
            }));
            // False lets the key reach the textbox; the queued check then decides whether to move.
            return false;
        }

        private void MoveColumnFromEdit(bool left)
        {
            // With a right-to-left grid, Left means the next column; with left-to-right, Right
            // does. For example, RTL with Left gives true == true, which is next.
            bool next = (grdFactor.RightToLeft == RightToLeft.Yes) == left;
            MoveFromEdit(() =>
            {
                if (next) grdFactor.GridNavigator.SelectNextColumn();
                else grdFactor.GridNavigator.SelectPreviousColumn();
            });
        }

        /// <summary>
        /// Ends the edit before moving; if the value fails to commit the cursor stays in the
        /// editor.
        /// </summary>
        private void MoveFromEdit(Action move)
        {
            GridViewRowInfo row = grdFactor.CurrentRow;
            GridViewColumn column = grdFactor.CurrentColumn;
            if (!grdFactor.EndEdit()) return;
            move();
            // When the move did not change the cell, for example at the grid edge, the editor is
            // reopened so the user stays in edit mode.
            if (ReferenceEquals(grdFactor.CurrentRow, row) && ReferenceEquals(grdFactor.CurrentColumn, column) &&
                !grdFactor.IsInEditMode && IsAutoEditCell(row, column, true))
                grdFactor.BeginEdit();
        }

        #endregion راهنمای قیمت واحد و ویرایش خودکار

        #region رخدادها

        /// <summary>
        /// The entry row cannot be deleted by the user; one entry row in the selection cancels the
        /// whole deletion.
        /// </summary>
        private void grdFactor_InlineUserDeletingRow(object sender, GridViewRowCancelEventArgs e)
        {
            foreach (GridViewRowInfo r in e.Rows)
                if (IsEntryRow(r)) e.Cancel = true;
        }

        private void grdFactor_InlineUserDeletedRow(object sender, GridViewRowEventArgs e)
        {
            RenumberRows();
            ClaculateTotalAmount();
        }

        /// <summary>
        /// Blocks typing a total when the price is positive, and blocks quantity cells on rows
        /// whose quantity is fixed.
        /// </summary>
        private void grdFactor_InlineCellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            if (!bolInlineReady || e.Row == null || e.Column == null) return;
            if (e.Column.Name == cTotal && ToDec(e.Row.Cells[cPrice].Value) > 0) e.Cancel = true;
            if (IsQtyCol(e.Column.Name) && FixedQuantityKind(e.Row) != 0) e.Cancel = true;
        }

        private void grdFactor_InlineCellEndEdit(object sender, GridViewCellEventArgs e)
        {
            if (!bolInlineReady || e.Row == null || e.Column == null) return;
            string c = e.Column.Name;

            // Deferred so the hint reads the value after the edit is committed.
            this.BeginInvoke(new Action(UpdateUnitPriceHint));

            // Any quantity column first syncs its sibling unit columns and is then treated as the
            // main quantity.
            if (IsQtyCol(c)) { SyncUnits(e.Row, c); c = cQty; }

            // The entry row only gets its total kept in step here and returns early. Committed
            // rows go through RecalcRow, which also handles discounts.
            if (IsEntryRow(e.Row))
            {
                if (c == cQty || c == cPrice)
                {
                    decimal p = ToDec(e.Row.Cells[cPrice].Value);
                    // With quantity 3 and price 2,500 the total becomes 7,500. A zero price typed
                    // into the price cell resets the total to zero, while a quantity edit with no
                    // price leaves it alone.
                    if (p > 0)
                        e.Row.Cells[cTotal].Value = ToDec(e.Row.Cells[cQty].Value) * p;
                    else if (c == cPrice)
                        e.Row.Cells[cTotal].Value = 0m;
                }
                else if (c == cTotal)
                    PriceFromTotal(e.Row);
                return;
            }

            if (c == cQty || c == cPrice || c == cDiscP || c == cDiscA || c == cTotal)
                RecalcRow(e.Row, c);
        }

        /// <summary>
        /// Derives unit price from the total, ignoring its sign. A total of 10,000 over quantity 3
        /// gives 3,333.3333 when decimals are allowed and 3,333 otherwise.
        /// </summary>
        private void PriceFromTotal(GridViewRowInfo row)
        {
            decimal qty = ToDec(row.Cells[cQty].Value);
            decimal amt = Math.Abs(ToDec(row.Cells[cTotal].Value));
            // With no positive quantity the price is left unchanged.
            if (qty > 0)
                row.Cells[cPrice].Value = Math.Round(amt / qty, clsNumberDisplay.DecimalsAllowed(grdFactor) ? 4 : 0);
        }

        private void grdFactor_InlineCellFormatting(object sender, CellFormattingEventArgs e)
        {
            if (e.CellElement == null || e.CellElement.RowInfo == null) return;

            // Fixed-quantity formatting takes precedence, and when it applies the entry-row
            // colouring below is skipped.
            if (bolInlineReady && e.CellElement is GridDataCellElement && FormatFixedQuantityCell(e)) return;

            // The entry row is painted a solid pale yellow to mark it as the typing row.
            if (bolInlineReady && e.CellElement is GridDataCellElement && IsEntryRow(e.CellElement.RowInfo))
            {
                e.CellElement.DrawFill = true;
                e.CellElement.NumberOfColors = 1;
                e.CellElement.BackColor = Color.FromArgb(254, 249, 195);
            }
            else
            {
                // Telerik reuses cell elements for other rows while scrolling, so local fill
                // values must be cleared or the yellow would appear on ordinary rows.
                e.CellElement.ResetValue(LightVisualElement.DrawFillProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, Telerik.WinControls.ValueResetFlags.Local);
                e.CellElement.ResetValue(Telerik.WinControls.VisualElement.BackColorProperty, Telerik.WinControls.ValueResetFlags.Local);
            }

            // Quantity cells always drop any local text colour for the same reuse reason.
            if (e.CellElement is GridDataCellElement && e.CellElement.ColumnInfo != null && IsQtyCol(e.CellElement.ColumnInfo.Name))
                e.CellElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty, Telerik.WinControls.ValueResetFlags.Local);
        }

        #endregion رخدادها

        #region هوش‌کلید و توالی خانه‌ها

        /// <summary>
        /// A column counts only if it exists and is shown.
        /// </summary>
        private bool IsVisibleCol(string n)
        {
            return grdFactor.Columns.Contains(n) && grdFactor.Columns[n].IsVisible;
        }

        /// <summary>
        /// Builds the Enter order for a row: model, quantities, price, total only while the price
        /// is not positive, discount percent, and custom columns.
        /// </summary>
        private List<string> RequiredCols(GridViewRowInfo row)
        {
            var l = new List<string> { cModel, cQty };
            if (IsVisibleCol(cQty2)) l.Add(cQty2);
            if (IsVisibleCol(cQty3)) l.Add(cQty3);
            l.Add(cPrice);
            if (row != null && ToDec(row.Cells[cPrice].Value) <= 0)
                l.Add(cTotal);
            if (IsVisibleCol(cDiscP)) l.Add(cDiscP);
            l.AddRange(CustomColumnNames());
            // Hidden columns are removed unless they are in MandatoryInvoiceColumns, so a
            // mandatory column stays in the order even when hidden.
            l.RemoveAll(n => !IsVisibleCol(n) && !MandatoryInvoiceColumns.Contains(n));
            // A fixed-quantity row skips every quantity column.
            if (row != null && FixedQuantityKind(row) != 0) l.RemoveAll(n => IsQtyCol(n));
            return l;
        }

        /// <summary>
        /// Tab order is the Enter order plus the description column when it is visible.
        /// </summary>
        private List<string> AllCols(GridViewRowInfo row)
        {
            List<string> l = RequiredCols(row);
            if (IsVisibleCol(cDesc)) l.Add(cDesc);
            return l;
        }

        /// <summary>
        /// Returns null both for the last column and for a column not in the list, and callers
        /// treat null as having no further cell.
        /// </summary>
        private static string NextIn(List<string> l, string col)
        {
            int i = l.IndexOf(col);
            return (i < 0 || i >= l.Count - 1) ? null : l[i + 1];
        }

        private static string PrevIn(List<string> l, string col)
        {
            int i = l.IndexOf(col);
            return i <= 0 ? null : l[i - 1];
        }

        /// <summary>
        /// Central key router for the inline grid. It returns true when the key was consumed, even
        /// if nothing changed, so the grid does not act on it as well.
        /// </summary>
        private bool HandleGridKey(Keys key, bool shift, bool ctrl)
        {
            if (!bolInlineReady || grdFactor.ReadOnly) return false;
            GridViewRowInfo row = grdFactor.CurrentRow;
            if (row == null || !(row is GridViewDataRowInfo)) return false;
            string col = grdFactor.CurrentColumn != null ? grdFactor.CurrentColumn.Name : "";
            bool entry = IsEntryRow(row);

            if (key == Keys.F3)
            {
                PickProduct(row, entry);
                return true;
            }
            if (key == Keys.F4 && IsDiscountRow(row))
            {
                OpenDiscountEntry(row, entry);
                return true;
            }

            if (key == Keys.Delete && ctrl)
            {
                // Ctrl+Del is consumed on the entry row too, but only committed rows are deleted.
                if (!entry) DeleteRowWithConfirm(row);
                return true;
            }

            if (key == Keys.Escape && entry) { ClearEntryRow(row); return true; }

            // Past this point only Enter and Tab are handled; Shift+Tab steps back through the Tab
            // order and stops at the first column.
            if (key != Keys.Return && key != Keys.Tab) return false;

            List<string> order = AllCols(row);

            if (key == Keys.Tab && shift)
            {
                string prev = PrevIn(order, col);
                if (prev != null) GotoCell(row, prev);
                return true;
            }

            // On the model column, Enter or Tab resolves the typed text. A list shortcut or empty
            // text opens the product picker, the same product skips to quantity, and anything else
            // is looked up.
            if (col == cModel)
            {
                grdFactor.EndEdit();
                string model = Convert.ToString(row.Cells[cModel].Value).Trim();
                if (ucProductSelect.IsListShortcut(model))
                {
                    row.Cells[cModel].Value = null;
                    PickProduct(row, entry);
                    return true;
                }
                if (IsSameProduct(row, model, entry))
                {
                    GotoCell(row, cQty);
                    return true;
                }
                if (model.Length == 0) { PickProduct(row, entry); return true; }
                ResolveModel(row, model, entry);
                return true;
            }

            // A column outside the row's order is left to the grid.
            if (!order.Contains(col)) return false;
            // When the edited value fails to commit, the key is consumed so the cursor stays put.
            if (!grdFactor.EndEdit()) return true;
            // Enter on a per-unit column opens its value list; when that returns false the cursor
            // stays.
            if (key == Keys.Return && IsPerUnitColumn(col) && !EditPerUnitValues(row, col)) return true;

            if (IsQtyCol(col))
            {
                decimal qty = ToDec(row.Cells[cQty].Value);
                // A zero main quantity beside positive secondary quantities means no conversion
                // filled it, so the user is warned and sent back to the main quantity.
                if (qty <= 0 && (ToDec(row.Cells[cQty2].Value) > 0 || ToDec(row.Cells[cQty3].Value) > 0))
                {
                    AppMessageBox.Show("برای این کالا ضریب تبدیل واحد تعریف نشده است؛ تعداد را به واحد اصلی وارد کنید",
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
                    GotoCell(row, cQty);
                    return true;
                }
                bool lastQty = col == LastQtyCol();
                // A positive quantity moves on when Enter is pressed or Tab leaves the last
                // quantity column. The entry row may commit right away; otherwise the cursor goes
                // to the first required column after the quantities.
                if (qty > 0 && (key == Keys.Return || lastQty))
                {
                    if (entry && CanCommitAfterQuantity())
                    { CommitEntryRow(row, cPrice); return true; }
                    string q = NextIn(RequiredCols(row), LastQtyCol());
                    if (q != null) GotoCell(row, q);
                    else if (entry) CommitEntryRow(row, null);
                    else FocusEntry();
                    return true;
                }
                // Leaving the last quantity column with no quantity asks what to do with a zero
                // row.
                if (qty <= 0 && lastQty)
                {
                    AskZeroRow(row);
                    return true;
                }
            }

            if (col == cTotal)
            {
                // A typed total sets the price. If the price is then non-zero, navigation
                // continues from the price column, because the total column drops out of the
                // required order once the price is positive.
                PriceFromTotal(row);
                if (ToDec(row.Cells[cPrice].Value) != 0)
                    col = cPrice;
                else if (!AllowLeaveZeroAmount(row))
                    return true;
            }

            // Enter commits after the last required column or the description; Tab commits only
            // after the description or the final column in the Tab order.
            List<string> req = RequiredCols(row);
            string last = req[req.Count - 1];
            if ((key == Keys.Return) ? (col == last || col == cDesc) : (col == cDesc || NextIn(order, col) == null))
            {
                // Committed rows are not saved here; finishing one just sends the cursor back to
                // the entry row.
                if (entry) CommitEntryRow(row); else FocusEntry();
                return true;
            }

            // Enter advances through required columns only, while Tab also visits the description.
            string next = NextIn(key == Keys.Return ? req : order, col);
            if (next != null) GotoCell(row, next);
            return true;
        }

        private void DeleteRowWithConfirm(GridViewRowInfo row)
        {
            if (grdFactor.IsInEditMode) grdFactor.EndEdit();

            // Shows the 1-based row number and defaults to No, so pressing Enter on the prompt
            // does not delete.
            if (AppMessageBox.Show(string.Format("آیا ردیف {0} حذف شود ؟", row.Index + 1), "حذف ردیف",
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) != DialogResult.Yes) return;

            DeleteRowNow(row);
        }

        /// <summary>
        /// Deletes, renumbers and retotals under the guard, then returns to the entry row once the
        /// guard has been restored.
        /// </summary>
        private void DeleteRowNow(GridViewRowInfo row)
        {
            bool old = bolRowGuard;
            bolRowGuard = true;
            try
            {
                row.Delete();
                RenumberRows();
                ClaculateTotalAmount();
            }
            finally { bolRowGuard = old; }
            FocusEntry();
        }

        #endregion هوش‌کلید و توالی خانه‌ها
    }
}
