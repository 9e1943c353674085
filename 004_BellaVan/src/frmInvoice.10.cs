/*
 * Lets the user edit, delete and enter invoice rows in grdFactor, either through the entry panel
 * or directly in the grid. A double-click copies a grid row into the panel controls and switches
 * to edit mode. Cancel clears the controls and returns to add mode, and delete removes the loaded
 * row and then calls cancel. The handlers share int_Selected_Row and bolEditRow. SetupInlineEntry
 * replaces the panel-mode grid handlers with inline ones, once per form, guarded by
 * bolInlineReady.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Stimulsoft.Report;
using System.Drawing.Printing;
using Stimulsoft.Report.Dictionary;
using System.Data.SqlClient;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmInvoice : BellaVan.frmJaltelin
    {
        /// <summary>
        /// Loads the clicked row into the entry controls. int_Selected_Row records which row it is,
        /// and bolEditRow enables the edit mode that btnDeleteRow_Click requires. The add button
        /// shows the check image until btnCancelRow_Click restores it. Any exception ends the load
        /// and is caught, leaving whatever controls were already filled.
        /// </summary>
        private void grdFactor_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            try
            {

                if (grdFactor.CurrentRow == null)
                    return;
                // All following reads use e.Row.Index; the CurrentRow check above only confirms
                // that some row is current.
                int_Selected_Row = e.Row.Index;
                bolEditRow = true;
                btnDeleteRow.Enabled = btnCancelRow.Enabled = true;
                btnAdd.Image = Properties.Resources.checks;
                // Numbers are shown with "#,#.##" in clsPublic.farsi_Languege_Culture, grouped
                // with at most two decimals. For example, 1234567.891 becomes 1,234,567.89 in that
                // culture's separators, and 0 becomes an empty string because the format has no
                // required digits.
                txtTotalAmount.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cTotal].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                // A null factory cell selects factory 1.
                cmbFactory.SelectedValue = grdFactor.Rows[int_Selected_Row].Cells["clmFactoryID"].Value != null ? int.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmFactoryID"].Value.ToString()) : 1;
                // When SelectSalesManInSales is 0 or 1, the row's sales man goes to cmbSalesMan.
                // Any other value puts it in the per-row combo instead.
                if (clsOption.SelectSalesManInSales == 0 || clsOption.SelectSalesManInSales == 1)
                {
                    cmbSalesMan.SelectedValue = int.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmSalesManid"].Value.ToString());
                }
                else
                {
                    this.cmbSelectSalesManInRow.SelectedValue = int.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmSalesManid"].Value.ToString());
                }
                txtRowDescription.Text = grdFactor.Rows[int_Selected_Row].Cells[cDesc].Value != null ? grdFactor.Rows[int_Selected_Row].Cells[cDesc].Value.ToString() : "";
                txtRowDiscountPercent.Text = grdFactor.Rows[int_Selected_Row].Cells[cDiscP].Value != null ? grdFactor.Rows[int_Selected_Row].Cells[cDiscP].Value.ToString() : "0";
                txtRowDiscountTotal.Text = (grdFactor.Rows[int_Selected_Row].Cells[cDiscA].Value == null ? "0" : (double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cDiscA].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture)));
                // Product and repository are read again from the data context by the IDs in hidden
                // cells, so the selectors receive full entities rather than grid text.
                TblProduct tblproduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(wh => wh.ProductID == long.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmProductId"].Value.ToString())).FirstOrDefault();
                TblRepository tblRepository = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(wh => wh.RepositoryID == long.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmRepositoryID"].Value.ToString())).FirstOrDefault();
                ucProductSelect1.TblProductInstance = tblproduct;
                ucRepositorySelect1.TblRepositoryInstance = tblRepository;
                ucProductSelect1.txtProductName.Text = tblproduct.ProductName;
                ucProductSelect1.txtProductSerial.Text = tblproduct.ProductSerial;
                txtQuantity.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cQty].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                txtQuantity2.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cQty2].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                txtQuantity3.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cQty3].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                txtUnitPrice.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells[cPrice].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                ucRepositorySelect1.txtRepositoryName.Text = tblRepository.RepositoryName;
                ucRepositorySelect1.txtRepositoryCod.Text = tblRepository.RepositoryCod.ToString();
                txtTaxTotal.Text = double.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmTotalTax"].Value.ToString()).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                // The date cell sets both the shown text and English_Date, the latter parsed with
                // DateTime.Parse in the current culture.
                mskTarikheTasvie.Text = grdFactor.Rows[int_Selected_Row].Cells["clmDateOfTsv"].Value.ToString();
                mskTarikheTasvie.English_Date = DateTime.Parse(grdFactor.Rows[int_Selected_Row].Cells["clmDateOfTsv"].Value.ToString());

                // While a row is being edited, the whole-document save, print, serial and delete
                // buttons are disabled; btnCancelRow_Click enables them again.
                btnDeleteJaltelin.Enabled= btnSaveAndPrint.Enabled = btnSaveReciptAndPrint.Enabled = btnSaveJaltelin.Enabled= btnSaveAndGenrateSerial.Enabled = false;

                //گرفتن درصد مالیات ردیف و قرار دادن در کومبو باکس مالیات
                if (grdFactor.Rows[int_Selected_Row].Cells["clmTaxPercent"].Value != null || grdFactor.Rows[int_Selected_Row].Cells["clmTaxCityPercent"].Value != null)
                {

                    // The row's percents only choose between index 0 and a taxed item. The taxed
                    // item is found by selecting items from index 1 in turn until one, with "%"
                    // removed, equals the formatted clsOption.Tax + clsOption.TaxCity. For
                    // example, Tax 9 and TaxCity 1 stop on an item reading "10%". If nothing
                    // matches, the last item stays selected.
                    if (Convert.ToDouble(grdFactor.Rows[int_Selected_Row].Cells["clmTaxPercent"].Value.ToString()) != 0 || Convert.ToDouble(grdFactor.Rows[int_Selected_Row].Cells["clmTaxCityPercent"].Value.ToString()) != 0)
                    {
                        for (int i = 1; i < cmbTax.Items.Count; i++)
                        {
                            cmbTax.SelectedIndex = i;
                            if ((cmbTax.SelectedItem).ToString().Trim().Replace("%", "") == (clsOption.Tax + clsOption.TaxCity).ToString("#,#.##", clsPublic.farsi_Languege_Culture))
                                break;
                        }
                    }
                    else
                        cmbTax.SelectedIndex = 0;
                }
                else
                    cmbTax.SelectedIndex = 0;


                // The four listed types create a Khoroj serial form and the next two a Vorod one.
                // Any other type keeps the previous frmSerialInEditOrViewMode.
                if (this._InvoiceType == Invoice_And_PayReceipt_Type.Khoroj_Invoice || this._InvoiceType == Invoice_And_PayReceipt_Type.Estelam_To_Invoice || this._InvoiceType == Invoice_And_PayReceipt_Type.BargashtKharid || this._InvoiceType == Invoice_And_PayReceipt_Type.Proforma_Invoice) //فاکتور فروش
                {
                    frmSerialInEditOrViewMode = new frmSerial(clsPublic.Serial_Type.Khoroj);
                }
                else if (this._InvoiceType == Invoice_And_PayReceipt_Type.Vorod_Invoice || this._InvoiceType == Invoice_And_PayReceipt_Type.BargashtForoosh) //فاکتور خرید
                {
                    frmSerialInEditOrViewMode = new frmSerial(clsPublic.Serial_Type.Vorod);
                }

                int i1 = 0;
                // The serial cell holds comma-separated serials, and empty pieces are skipped, so
                // "A,,B," adds two rows. i1 counts only the rows actually added and is used as
                // each new row's index.
                if (grdFactor.Rows[int_Selected_Row].Cells["clmSerial"].Value != null && grdFactor.Rows[int_Selected_Row].Cells["clmSerial"].Value.ToString() != "")
                {
                    string[] strSerial = grdFactor.Rows[int_Selected_Row].Cells["clmSerial"].Value.ToString().Split(',');
                    foreach (string str in strSerial)
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            frmSerialInEditOrViewMode.radGridView1.Rows.AddNew();
                            frmSerialInEditOrViewMode.radGridView1.Rows[i1].Cells["clmProductSerial"].Value = str.ToString();
                            i1++;
                        }
                    }
                }
                // Recomputes the row, tax and invoice totals from the loaded fields before focus
                // returns to the product selector.
                TotalPriceProductCalculate();
                TaxCalCulate();
                ClaculateTotalAmount();
                ucProductSelect1.Focus();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Resets the entry controls to add mode. int_Selected_Row becomes the row count, one past
        /// the last row, so five rows give 5. btnDeleteRow_Click also calls this with null event
        /// args.
        /// </summary>
        private void btnCancelRow_Click(object sender, EventArgs e)
        {
            ucProductSelect1.TblProductInstance = null;
            ucProductSelect1.txtProductName.Text = ucProductSelect1.txtProductSerial.Text = txtQuantity.Text = txtTotalAmountProduct.Text = txtUnitPrice.Text = txtQuantity2.Text = txtQuantity3.Text =
            txtRowDescription.Text = txtRowDiscountPercent.Text = txtRowDiscountTotal.Text = string.Empty;
            cmbTax.SelectedIndex = 0;
            this.ActiveControl = this.ucProductSelect1;
            ucProductSelect1.Focus();
            ucProductSelect1.txtProductSerial.Focus();
            ucProductSelect1.ProductCountInSerial = 0;
            int_Selected_Row = grdFactor.Rows.Count();
            btnAdd.Image = Properties.Resources.add21;
            btnDeleteRow.Enabled = btnCancelRow.Enabled= false;
            cmbSerialOperationType.SelectedIndex = 0;

            // The Tag comparison ignores case and needs Tag to be non-null. Only Order_Invoice
            // documents get btnDeleteJaltelin back.
            if (this.Tag.ToString().ToLower() == Document_Type.Order_Invoice.ToString().ToLower())
                btnDeleteJaltelin.Enabled = true;

            btnSaveJaltelin.Enabled = btnSaveAndGenrateSerial.Enabled = btnSaveAndPrint.Enabled = btnSaveReciptAndPrint.Enabled = true;
        }

        private void btnDeleteRow_Click(object sender, EventArgs e)
        {
            // Only a row loaded by double-click can be deleted. The prompt shows the 1-based row
            // number and defaults to No.
            if (bolEditRow == false)
                return;
            if (AppMessageBox.Show(string.Format("آیا ردیف {0} را حذف میکنید ؟", (int_Selected_Row + 1).ToString()), "حذف ردیف", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                return;
            grdFactor.Rows[int_Selected_Row].Delete();
            // Rewrites clmRowNumber as 1..n after the delete, so deleting row 2 of 4 leaves 1, 2,
            // 3.
            for (int i = 0; i < grdFactor.Rows.Count(); i++)
            {
                grdFactor.Rows[i].Cells["clmRowNumber"].Value = (1 + i).ToString();
            }
            // Reuses the cancel handler to clear the controls and re-enable the document buttons.
            btnCancelRow_Click(sender, null);
        }

        /// <summary>
        /// With a product selected and the price blank or exactly "0", opens that product's price
        /// list for the current customer, using ID 0 when no customer is set. OK copies the current
        /// row's amount, and a null amount gives "0". Text such as "0.00" does not open the list.
        /// </summary>
        private void txtUnitPrice_Validating(object sender, CancelEventArgs e)
        {
            if (ucProductSelect1.TblProductInstance == null || ucProductSelect1.TblProductInstance.ProductID == 0)
                return;
            if (string.IsNullOrEmpty(txtUnitPrice.Text) || txtUnitPrice.Text == "0")
            {
                BellaVan.Forms.frmUnitPriceList frmUnitPrice = new BellaVan.Forms.frmUnitPriceList(ucProductSelect1.TblProductInstance.ProductID, ucCustomerSelect1.TblCustomerInstance != null ? ucCustomerSelect1.TblCustomerInstance.CustomerID : 0);
                if (frmUnitPrice.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    txtUnitPrice.Text = frmUnitPrice.grdPriceList.CurrentRow.Cells["clmUnitPriceAmount"].Value != null ? frmUnitPrice.grdPriceList.CurrentRow.Cells["clmUnitPriceAmount"].Value.ToString() : "0";
                }
            }
        }

        private void lblTitr_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Row number and unit cells never enter edit. The name column opens frmSearchProduct
        /// instead of an editor and fills name, model and unit from the chosen product. The edit is
        /// cancelled either way, so that cell is never typed into.
        /// </summary>
        private void grdFactor_CellBeginEdit(object sender, Telerik.WinControls.UI.GridViewCellCancelEventArgs e)
        {
            if (e.Column.Name == "clmRowNumber" || e.Column.Name == "clmUnit1Name")
            {
                e.Cancel = true;
                return;
            }

            TblProduct productSelectedFromSearch = null;

            if (e.Column.Name == cName)//نام کالا
            {
                frmSearchProduct frmObj = new frmSearchProduct();
                if (!frmObj.IsDisposed && frmObj.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    if (frmObj.TblProductInstance != null)
                    {
                        productSelectedFromSearch = frmObj.TblProductInstance;
                        grdFactor.Rows[e.Row.Index].Cells[cName].Value = productSelectedFromSearch.ProductName;
                        grdFactor.Rows[e.Row.Index].Cells[cModel].Value = productSelectedFromSearch.ProductSerial;
                        grdFactor.Rows[e.Row.Index].Cells["clmUnit1Name"].Value = productSelectedFromSearch.TblUnit.UnitName;
                    }
                }
                e.Cancel = true;
                return;
            }
        }

        private void grdFactor_KeyDown(object sender, KeyEventArgs e)
        {
        }


        private void grdFactor_CurrentColumnChanged(object sender, Telerik.WinControls.UI.CurrentColumnChangedEventArgs e)
        {
            // Moving to any other column starts editing at once; for cName this goes through
            // CellBeginEdit and opens the product search.
            if (e.NewColumn.Name != "clmRowNumber" && e.NewColumn.Name != "clmUnit1Name")
                grdFactor.BeginEdit();
        }

        private void grdFactor_CurrentCellChanged(object sender, Telerik.WinControls.UI.CurrentCellChangedEventArgs e)
        {

        }

        private void grdFactor_CellEndEdit(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            try
            {
                // Steps to the next column after an edit. On the last column the index is out of
                // range, the exception is caught, and the current column stays.
                grdFactor.CurrentColumn = grdFactor.Columns[e.Column.Index + 1];
            }
            catch (Exception ex) { }
        }

        private void txtPrePay_Validating(object sender, CancelEventArgs e)
        {
            // Leaving the prepayment field recalculates the invoice totals.
            ClaculateTotalAmount();
        }

        // نوار ورود درون خطی به جای پنل ورود
        void SetupInlineEntry()
        {
            // Switches the form to entry inside the grid. bolInlineReady is set on both exits, so
            // any later call returns here.
            if (bolInlineReady)
                return;

            // The panel-mode handlers are removed before the inline ones are added, so
            // double-click, begin-edit and end-edit each reach only the inline path. Removing a
            // handler that is not attached has no effect.
            grdFactor.CellEndEdit -= grdFactor_CellEndEdit;
            grdFactor.CurrentColumnChanged -= grdFactor_CurrentColumnChanged;
            grdFactor.CellDoubleClick -= grdFactor_CellDoubleClick;
            grdFactor.CellBeginEdit -= grdFactor_CellBeginEdit;

            // ستون‌های محاسباتی: فقط خواندنی
            string[] readOnlyColumns = new string[] { "clmRowNumber", cName, "clmUnit1Name", "clmTotalAmountAfterDsicount",
                "clmTotalTax", "clmTotalAmountAnTotalTax", "clmSalesManName", "clmRepositoryName", "clmSerial", "clmFactoryName" };
            // The Contains check skips names that the grid does not have.
            foreach (string columnName in readOnlyColumns)
            {
                if (grdFactor.Columns.Contains(columnName))
                    grdFactor.Columns[columnName].ReadOnly = true;
            }

            panel1.Visible = false;
            // A null Tag counts as not a supermarket invoice, and the comparison ignores case.
            bool isSupermarketInvoice = this.Tag != null && this.Tag.ToString().ToLower() == Document_Type.Khoroj_Invoice.ToString().ToLower();
            BuildInlineBar(isSupermarketInvoice);

            // These six handlers are attached in both modes.
            grdFactor.CellEndEdit += grdFactor_InlineCellEndEdit;
            grdFactor.CellBeginEdit += grdFactor_InlineCellBeginEdit;
            grdFactor.CellFormatting += grdFactor_InlineCellFormatting;
            grdFactor.Enter += grdFactor_InlineEnter;
            grdFactor.UserDeletingRow += grdFactor_InlineUserDeletingRow;
            grdFactor.UserDeletedRow += grdFactor_InlineUserDeletedRow;

            if (isSupermarketInvoice)
            {
                // سوپرمارکت: ردیف ورود حذف و جدول فقط خواندنی می‌شود
                for (int r = grdFactor.Rows.Count - 1; r >= 0; r--)
                {
                    // Deletes from the last row upward, so removing a row does not shift the rows
                    // still to be checked.
                    if (IsEntryRow(grdFactor.Rows[r]))
                        grdFactor.Rows[r].Delete();
                }
                // In this mode the grid stays read-only, and the editing handlers and entry row
                // below are never set up.
                grdFactor.ReadOnly = true;
                bolInlineReady = true;
                return;
            }

            // Editing mode adds handlers for the editor, row changes, double-click and automatic
            // edit on cell change or click, plus the sale price check.
            grdFactor.CellEditorInitialized += grdFactor_InlineEditorInitialized;
            grdFactor.CurrentRowChanging += grdFactor_InlineCurrentRowChanging;
            grdFactor.CellDoubleClick += grdFactor_InlineCellDoubleClick;
            grdFactor.CurrentCellChanged += grdFactor_AutoEditCurrentCellChanged;
            grdFactor.CellClick += grdFactor_AutoEditCellClick;
            SetupInlineSalePriceCheck();

            // The flag is set before the entry row is ensured and focus is scheduled.
            bolInlineReady = true;

            EnsureEntryRow();

            // Focus moves to the entry only when a customer is already chosen. BeginInvoke runs it
            // after the current message has been handled.
            if (ucCustomerSelect1.TblCustomerInstance != null)
                this.BeginInvoke(new Action(FocusEntry));
        }



    }
}
