/*
 * Shows product custom fields on the invoice form in two ways: as extra grid columns on each
 * invoice row, and as header/footer inputs for the whole invoice. Row columns are rebuilt from the
 * active field definitions. They are filled from the row's saved values, keyed by invoice details
 * id, or else from the chosen product's values, and are read back as stored strings for saving.
 * Product values and saved row values are loaded in batches and cached per id. Invoice-level
 * inputs start at each field's default and take a product value only while not locked by a user
 * edit, an earlier product or a loaded invoice. The flags bolFillingCustomCells and
 * bolFillingInvoiceLevel mark writes made by code, so change handlers can tell them apart from
 * user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // فیلد سفارشی کالا در ردیف ها و فیلد های سطح فاکتور (هدر/فوتر)
    public partial class frmInvoice : frmJaltelin
    {
        #region Product custom fields as invoice columns

        /// <summary>
        /// Rebuilds the custom columns from the current definitions while keeping values already in
        /// the grid: snapshot by FieldID, drop the old columns, re-read the definitions, add
        /// columns, refill each row, then put back snapshot values of fields that are still
        /// editable. Example: field 7 is editable and a row holds "abc"; after the rebuild
        /// FillCustomCells writes the product value and "abc" then overwrites it, but if field 7
        /// became read-only the product value stays.
        /// </summary>
        private void BuildProductCustomColumns()
        {
            // مقادیر فعلی سلول های سفارشی نگه داشته می شوند تا پس از ساخت دوباره ستون ها بازگردانده شوند
            Dictionary<GridViewRowInfo, Dictionary<int, object>> detached = new Dictionary<GridViewRowInfo, Dictionary<int, object>>();
            foreach (GridViewRowInfo row in grdFactor.Rows)
            {
                Dictionary<int, object> values = new Dictionary<int, object>();
                foreach (ProductCustomField field in invoiceCustomFields)
                {
                    // A field in the old list may have no column, so its value is not captured.
                    if (grdFactor.Columns.Contains(CustomColumnName(field)))
                    {
                        values[field.FieldID] = row.Cells[CustomColumnName(field)].Value;
                    }
                }
                detached[row] = values;
            }
            // Names are copied into a list first, so Columns is not changed while it is being
            // enumerated.
            foreach (string name in grdFactor.Columns.Where(c => c.Name.StartsWith(CustomColumnPrefix)).Select(c => c.Name).ToList())
            {
                grdFactor.Columns.Remove(name);
            }
            invoiceCustomFields = clsProductCustomization.ActiveFieldsSafe().Where(f => f.IsInvoiceRowField).ToList();
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                // Per-unit fields always get a text column, even when they are YesNo or List,
                // because their cell holds several joined values that are edited in a separate
                // dialog.
                GridViewDataColumn column = !field.IsPerUnitField && (field.FieldType == ProductFieldType.YesNo || field.FieldType == ProductFieldType.List)
                    ? (GridViewDataColumn)new GridViewComboBoxColumn()
                    : new GridViewTextBoxColumn();
                if (column is GridViewComboBoxColumn combo)
                {
                    // The leading empty option lets a choice be cleared, and DropDownList limits
                    // entry to the listed options.
                    List<string> options = new List<string> { "" };
                    if (field.FieldType == ProductFieldType.YesNo)
                    {
                        options.AddRange(new[] { "بله", "خیر" });
                    }
                    else
                    {
                        options.AddRange(field.Options());
                    }
                    combo.DataSource = options;
                    combo.DropDownStyle = RadDropDownStyle.DropDownList;
                }
                column.Name = CustomColumnName(field);
                column.HeaderText = field.Caption;
                column.Width = field.IsPerUnitField ? 160 : 110;
                column.TextAlignment = ContentAlignment.MiddleCenter;
                // Per-unit columns are read-only in the grid; they change only through
                // EditPerUnitValues.
                column.ReadOnly = !field.InvoiceEditable || field.IsPerUnitField;
                grdFactor.Columns.Add(column);
            }
            foreach (GridViewRowInfo row in grdFactor.Rows)
            {
                // Every row is filled first so new columns get a saved or product value, and the
                // snapshot then overrides that value where allowed.
                FillCustomCells(row);
                if (detached.TryGetValue(row, out Dictionary<int, object> values))
                {
                    foreach (KeyValuePair<int, object> pair in values)
                    {
                        // The snapshot key is turned back into a column name; the Contains check
                        // skips fields that no longer have a column after the rebuild.
                        string columnName = CustomColumnPrefix + pair.Key.ToString();
                        ProductCustomField field = FieldOfColumn(columnName);
                        // Null snapshot values are skipped so they do not blank a freshly filled
                        // cell, and read-only fields keep the refreshed product value.
                        if (grdFactor.Columns.Contains(columnName) && pair.Value != null && field != null && field.InvoiceEditable)
                        {
                            SetCustomCell(row, columnName, pair.Value);
                        }
                    }
                }
            }
            ApplyInvoiceColumnLayout();
        }

        // تعریف فیلدها ویرایش شد: مقادیر کالاها بازخوانی شود و نما به روز گردد
        private void OnProductCustomFieldsChanged(Core.DataChangedEventArgs changed)
        {
            // The product value cache is cleared on every notification, so the next CustomValuesOf
            // call reloads from the store; the saved row values cache is left as it is.
            invoiceCustomValues.Clear();
            if (changed.Affects(typeof(ProductCustomField)))
            {
                // Columns and invoice-level definitions are rebuilt only when field definitions
                // changed; any failure is logged and not rethrown.
                try
                {
                    BuildProductCustomColumns();
                    RefreshInvoiceLevelDefinitions();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "ستون فیلدهای سفارشی در فاکتور");
                }
            }
        }

        /// <summary>
        /// Saves and restores the previous flag instead of resetting it to false, so a nested write
        /// does not clear the flag of an outer write; the finally block restores it even if the
        /// assignment throws.
        /// </summary>
        private void SetCustomCell(GridViewRowInfo row, string columnName, object value)
        {
            bool previous = bolFillingCustomCells;
            bolFillingCustomCells = true;
            try
            {
                row.Cells[columnName].Value = value;
            }
            finally
            {
                bolFillingCustomCells = previous;
            }
        }

        // تغییر کالا در ردیف: فیلد های سفارشی همان ردیف به مقدار کالای جدید درآورده می شوند
        private void grdFactor_ProductCustomCellValueChanged(object sender, GridViewCellEventArgs e)
        {
            // Reacts only to changes of the product id cell on data rows; writes made through
            // SetCustomCell are ignored, so filling the custom cells does not re-enter this
            // handler.
            if (bolFillingCustomCells || e.Row == null || e.Column == null || e.Column.Name != "clmProductid" || !(e.Row is GridViewDataRowInfo))
            {
                return;
            }
            try
            {
                // A row with a registered details id still prefers its saved values over the new
                // product's values.
                FillCustomCells(e.Row);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی در فاکتور");
            }
        }

        // مقدار سلول پس از پایان ویرایش به قالب نمایش نوع فیلد درمی آید
        private void grdFactor_ProductCustomCellEndEdit(object sender, GridViewCellEventArgs e)
        {
            // After an edit, the typed text is normalized by converting it to stored form and back
            // to display form.
            if (e.Row == null || e.Column == null || !e.Column.Name.StartsWith(CustomColumnPrefix))
            {
                return;
            }
            ProductCustomField field = FieldOfColumn(e.Column.Name);
            // Per-unit cells hold a joined multi-value string, and None and MultiLine fields are
            // kept exactly as typed.
            if (field == null || field.IsPerUnitField || field.FieldType == ProductFieldType.None || field.FieldType == ProductFieldType.MultiLine)
            {
                return;
            }
            string text = Convert.ToString(e.Row.Cells[e.Column.Name].Value);
            string shown = clsProductCustomization.Display(field, clsProductCustomization.ToStored(field, text));
            // The cell is written only when normalization changed the text.
            if (shown != text)
            {
                SetCustomCell(e.Row, e.Column.Name, shown);
            }
        }

        // productOverride: شناسه کالایی که به جای مقدار سلول کالای ردیف به کار می رود
        private void FillCustomCells(GridViewRowInfo row, long? productOverride = null)
        {
            // Returns at once when neither row nor invoice-level fields exist, or when the row is
            // null or is not a data row.
            if ((invoiceCustomFields.Count == 0 && invoiceLevelFields.Count == 0) || row == null || !(row is GridViewDataRowInfo))
            {
                return;
            }
            // productOverride replaces the row's product cell as the source of the product id.
            object id = productOverride.HasValue ? productOverride.Value : row.Cells["clmProductid"].Value;
            long productId = 0;
            // A null or non-numeric id leaves hasProduct false and productValues empty.
            bool hasProduct = id != null && long.TryParse(id.ToString(), out productId);
            Dictionary<int, string> productValues = hasProduct ? CustomValuesOf(productId) : new Dictionary<int, string>();
            // ردیف موجود فاکتور: مقدار ذخیره شده ردیف به کار می رود، نه مقدار فعلی کالا
            Dictionary<int, string> savedValues = null;
            // Only rows registered by ApplySavedCustomValues have saved values.
            if (invoiceCustomDetailIds.TryGetValue(row, out long detailsId))
            {
                savedValues = SavedCustomValuesOf(detailsId);
            }
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                string columnName = CustomColumnName(field);
                if (!grdFactor.Columns.Contains(columnName))
                {
                    continue;
                }
                string stored;
                // Order of choice: the saved row value; otherwise empty for per-unit fields;
                // otherwise the product's value; otherwise the field default, but only when a
                // product is set and the field is not shown in the product form, else empty.
                // Example: product 42 has no value for field 3, which is hidden from the product
                // form, so the cell gets DefaultStored(field 3).
                if (savedValues == null || !savedValues.TryGetValue(field.FieldID, out stored))
                {
                    if (field.IsPerUnitField)
                    {
                        stored = "";
                    }
                    else if (!productValues.TryGetValue(field.FieldID, out stored))
                    {
                        stored = hasProduct && !field.ShowInProductForm ? clsProductCustomization.DefaultStored(field) : "";
                    }
                }
                // Per-unit cells keep the raw joined string, which the formatting handler renders;
                // other fields are converted to their display form.
                SetCustomCell(row, columnName, field.IsPerUnitField ? stored : clsProductCustomization.Display(field, stored));
            }
            // فیلدهای سطح فاکتور از مقادیر کالا
            if (hasProduct)
            {
                // Invoice-level fields are offered the product's values;
                // FillInvoiceLevelFromProduct skips locked or empty ones.
                FillInvoiceLevelFromProduct(productValues);
            }
        }

        // ردیف موجود فاکتور: شناسه ردیف ثبت و مقدار ذخیره شده فیلدهای آن نمایش داده می شود
        private void ApplySavedCustomValues(GridViewRowInfo row, long invoiceDetailsId)
        {
            // Null rows and non-positive ids are ignored, and the id is registered before the fill
            // so FillCustomCells finds the saved values.
            if (row == null || invoiceDetailsId <= 0)
            {
                return;
            }
            invoiceCustomDetailIds[row] = invoiceDetailsId;
            try
            {
                FillCustomCells(row);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی ردیف فاکتور");
            }
        }

        // مقدار ذخیره شده فیلدهای سفارشی ردیف به ازای همه ردیف های موجود یک جا بارگذاری می شود
        private Dictionary<int, string> SavedCustomValuesOf(long invoiceDetailsId)
        {
            // On a cache miss, one Load call fetches the requested id together with every
            // registered details id not yet cached, so the rows that follow hit the cache.
            if (invoiceCustomSaved.TryGetValue(invoiceDetailsId, out Dictionary<int, string> cached))
            {
                return cached;
            }
            try
            {
                // Distinct removes ids shared by several rows, and the requested id is added if it
                // is not yet registered.
                List<long> missing = invoiceCustomDetailIds.Values.Where(id => !invoiceCustomSaved.ContainsKey(id)).Distinct().ToList();
                if (!missing.Contains(invoiceDetailsId))
                {
                    missing.Add(invoiceDetailsId);
                }
                Dictionary<long, Dictionary<int, string>> values = clsInvoiceCustomValues.Load(missing);
                foreach (long id in missing)
                {
                    // Ids the store returned nothing for are cached as empty, so they are not
                    // fetched again.
                    invoiceCustomSaved[id] = values.TryGetValue(id, out Dictionary<int, string> rowValues) ? rowValues : new Dictionary<int, string>();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مقدار ذخیره\u200Cشده فیلدهای سفارشی ردیف فاکتور");
                // After a failure only the requested id is cached as empty, so that row falls back
                // to product values.
                invoiceCustomSaved[invoiceDetailsId] = new Dictionary<int, string>();
            }
            return invoiceCustomSaved[invoiceDetailsId];
        }

        // مقدار ذخیره ای همه فیلدهای سفارشی ردیف
        private Dictionary<int, string> CustomValuesOfRow(GridViewRowInfo row)
        {
            // Turns each cell back into stored form, keyed by FieldID; fields without a column are
            // left out, and per-unit text goes through SplitValues and JoinValues instead of
            // ToStored.
            Dictionary<int, string> values = new Dictionary<int, string>();
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                string columnName = CustomColumnName(field);
                if (grdFactor.Columns.Contains(columnName))
                {
                    string text = Convert.ToString(row.Cells[columnName].Value);
                    values[field.FieldID] = field.IsPerUnitField
                        ? clsProductCustomization.JoinValues(clsProductCustomization.SplitValues(text))
                        : clsProductCustomization.ToStored(field, text);
                }
            }
            return values;
        }

        // ذخیره مقدار فیلدهای سفارشی ردیف فاکتور
        private void SaveCustomValuesOfRow(GridViewRowInfo row, long invoiceDetailsId)
        {
            // With no row fields defined, Save is not called at all.
            if (invoiceCustomFields.Count == 0)
            {
                return;
            }
            clsInvoiceCustomValues.Save(invoiceDetailsId, CustomValuesOfRow(row));
        }

        /// <summary>
        /// Snapshot keyed by column name, meant to be paired with RestoreCustomCells while the
        /// columns stay the same; unlike the rebuild snapshot, null values are kept and restored.
        /// </summary>
        private Dictionary<string, object> CaptureCustomCells(GridViewRowInfo row)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                string columnName = CustomColumnName(field);
                if (grdFactor.Columns.Contains(columnName))
                {
                    values[columnName] = row.Cells[columnName].Value;
                }
            }
            return values;
        }

        /// <summary>
        /// Names whose column no longer exists are skipped, and every write goes through
        /// SetCustomCell so no refill handler runs.
        /// </summary>
        private void RestoreCustomCells(GridViewRowInfo row, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (grdFactor.Columns.Contains(pair.Key))
                {
                    SetCustomCell(row, pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Sets every custom cell of the row to null without triggering a product refill.
        /// </summary>
        private void ClearCustomCells(GridViewRowInfo row)
        {
            foreach (ProductCustomField field in invoiceCustomFields)
            {
                string columnName = CustomColumnName(field);
                if (grdFactor.Columns.Contains(columnName))
                {
                    SetCustomCell(row, columnName, null);
                }
            }
        }

        // مقادیر فیلدهای سفارشی کالای داده شده یک جا بارگذاری شده (کلید FieldID)
        // و همراه کالاهای ردیف های موجود فاکتور
        private Dictionary<int, string> CustomValuesOf(long productId)
        {
            // On a cache miss, one Values call fetches the requested product together with every
            // product in the grid rows that is not yet cached. Example: rows hold products 5, 9, 9
            // and 5 is cached; a request for 12 builds missing [12, 9, 9], and 12 and 9 are then
            // cached.
            if (invoiceCustomValues.TryGetValue(productId, out Dictionary<int, string> cached))
            {
                return cached;
            }
            List<long> missing = new List<long> { productId };
            foreach (GridViewRowInfo row in grdFactor.Rows)
            {
                object id = row.Cells["clmProductid"].Value;
                if (id != null && long.TryParse(id.ToString(), out long rowProductId) && !invoiceCustomValues.ContainsKey(rowProductId))
                {
                    missing.Add(rowProductId);
                }
            }
            try
            {
                Dictionary<long, Dictionary<int, string>> values = clsProductCustomization.Values(missing);
                // Distinct handles products that appear in several rows; a product with no stored
                // values is cached as an empty dictionary.
                foreach (long id in missing.Distinct())
                {
                    invoiceCustomValues[id] = values.TryGetValue(id, out Dictionary<int, string> productValues) ? productValues : new Dictionary<int, string>();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی در فاکتور");
                // After a failure only the requested product is cached as empty, and it is not
                // retried until the cache is cleared in OnProductCustomFieldsChanged.
                invoiceCustomValues[productId] = new Dictionary<int, string>();
            }
            return invoiceCustomValues[productId];
        }

        // سلول فیلد سفارشی که با تایپ مستقیم قابل ویرایش است
        private bool IsTypedCustomCell(GridViewRowInfo row, GridViewColumn column, bool allowCombo)
        {
            // A cell qualifies when IsAutoEditCell accepts it and its column maps to an
            // invoice-editable field.
            if (!IsAutoEditCell(row, column, allowCombo))
            {
                return false;
            }
            ProductCustomField field = FieldOfColumn(column.Name);
            return field != null && field.InvoiceEditable;
        }

        private static bool IsTypingKey(Keys k)
        {
            // True for letters, digits, numpad digits and operators, space and the OEM punctuation
            // ranges; false for Enter, navigation and function keys. The ranges rely on the
            // numeric order of the Keys enum.
            if ((k >= Keys.A && k <= Keys.Z) || (k >= Keys.D0 && k <= Keys.D9) || (k >= Keys.NumPad0 && k <= Keys.NumPad9)
                || k == Keys.Space || k == Keys.Multiply || k == Keys.Add || k == Keys.Subtract || k == Keys.Decimal || k == Keys.Divide
                || (k >= Keys.OemSemicolon && k <= Keys.Oemtilde) || (k >= Keys.OemOpenBrackets && k <= Keys.Oem8) || k == Keys.OemBackslash)
            {
                return true;
            }
            return false;
        }

        // تایپ روی سلول فیلد سفارشی ویرایش را آغاز می کند و کلید به ویرایشگر فرستاده می شود
        private bool TryTypeToEditCustom(ref Message msg, Keys keyData)
        {
            // Skips keys while a cell is already being edited, Ctrl or Alt shortcuts, and
            // non-typing keys; the KeyCode mask strips Shift so shifted characters still count.
            if (grdFactor.IsInEditMode || (keyData & (Keys.Control | Keys.Alt)) != 0 || !IsTypingKey(keyData & Keys.KeyCode))
            {
                return false;
            }
            if (!IsTypedCustomCell(grdFactor.CurrentRow, grdFactor.CurrentColumn, true))
            {
                return false;
            }
            // BeginEdit can be refused, so edit mode is checked again before the key is reposted.
            grdFactor.BeginEdit();
            if (!grdFactor.IsInEditMode)
            {
                return false;
            }
            // The key is posted to the editor's text box so the first typed character lands in the
            // editor; if no text box exists it goes back to the original window.
            System.Windows.Forms.TextBox editor = ActiveEditorTextBox();
            IntPtr target = msg.HWnd;
            if (editor != null)
            {
                editor.Focus();
                target = editor.Handle;
            }
            try { PostMessage(target, msg.Msg, msg.WParam, msg.LParam); }
            catch (TypeLoadException) { MonoPostMessage(target, msg); } // no user32 under Mono: Mono's own queue takes the key
            return true;
        }

        // تعداد مقادیر واحد به واحد: از ستون تعداد متناظر فیلد (یا تعداد اصلی)، حداکثر ۱۰۰۰
        private int PerUnitCount(GridViewRowInfo row, ProductCustomField field)
        {
            // The count column follows InvoiceRepeat: PerUnit2 uses cQty2, PerUnit3 uses cQty3,
            // and anything else uses cQty.
            string column = field.InvoiceRepeat == InvoiceFieldRepeat.PerUnit2 ? cQty2
                : field.InvoiceRepeat == InvoiceFieldRepeat.PerUnit3 ? cQty3 : cQty;
            // Absolute value, so negative quantities count as well; a secondary column that is
            // missing or zero falls back to the main quantity.
            decimal qty = grdFactor.Columns.Contains(column) ? Math.Abs(ToDec(row.Cells[column].Value)) : decimal.Zero;
            if (qty <= decimal.Zero && column != cQty)
            {
                qty = Math.Abs(ToDec(row.Cells[cQty].Value));
            }
            // Rounded up and capped. Example: qty2 = 2.3 gives 3; qty2 = 0 with qty = -4 gives 4;
            // a quantity of 5000 gives 1000.
            return (int)Math.Min(1000m, Math.Ceiling(qty));
        }

        // ویرایش مقدار واحد به واحد یک جا: مقدار به ازای هر واحد تعداد خود جداگانه در فرم داده می شود
        private bool EditPerUnitValues(GridViewRowInfo row, string columnName)
        {
            // Returns true when there is nothing to edit, false when the dialog is cancelled or
            // the grid is read-only, and true after the values are stored.
            ProductCustomField field = FieldOfColumn(columnName);
            if (field == null || !field.IsPerUnitField || row == null || row.ViewTemplate == null)
            {
                return true;
            }
            // Any open edit is ended first so the cell value read below is the committed one.
            if (grdFactor.IsInEditMode)
            {
                grdFactor.EndEdit();
            }
            // A read-only grid still opens the dialog for viewing, but its result is discarded.
            bool readOnly = grdFactor.ReadOnly;
            List<string> values = clsProductCustomization.SplitValues(Convert.ToString(row.Cells[columnName].Value));
            string suggestedValue = "";
            object rowProductId = row.Cells["clmProductid"].Value;
            // For the entry row, the product chosen in ucProductSelect1 takes precedence over the
            // row's product cell.
            if (IsEntryRow(row) && ucProductSelect1.TblProductInstance != null)
            {
                rowProductId = ucProductSelect1.TblProductInstance.ProductID;
            }
            if (rowProductId != null && long.TryParse(rowProductId.ToString(), out long pid))
            {
                CustomValuesOf(pid).TryGetValue(field.FieldID, out suggestedValue);
            }
            // The suggested value is the product's stored value for this field, or the field
            // default when the product has none.
            if (string.IsNullOrEmpty(suggestedValue))
            {
                suggestedValue = clsProductCustomization.DefaultStored(field);
            }
            using (frmCustomFieldValues form = new frmCustomFieldValues(field, Convert.ToString(row.Cells[cName].Value), PerUnitCount(row, field), values, suggestedValue, readOnly))
            {
                if (form.ShowDialog(this) != DialogResult.OK || readOnly)
                {
                    return false;
                }
                // The per-unit values from the dialog are joined back into one stored string in
                // the cell.
                SetCustomCell(row, columnName, clsProductCustomization.JoinValues(form.Values));
            }
            return true;
        }

        // فیلد سفارشی واحد به واحد با دوبار کلیک نیز در همان فرم جداگانه باز می شود
        private void grdFactor_ProductCustomCellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Only per-unit columns on data rows open the dialog on double-click.
            if (e.Row == null || e.Column == null || !(e.Row is GridViewDataRowInfo) || !IsPerUnitColumn(e.Column.Name))
            {
                return;
            }
            GridViewRowInfo row = e.Row;
            string column = e.Column.Name;
            // BeginInvoke defers the modal dialog until the double-click event has finished; row
            // and column are copied to locals for the lambda.
            BeginInvoke(new Action(() => EditPerUnitValues(row, column)));
        }

        // سلول فیلد سفارشی واحد به واحد: تعداد پر شده و تعداد لازم روی سلول
        private void grdFactor_ProductCustomCellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Runs for each painted cell and leaves everything except data cells of per-unit
            // custom columns untouched.
            if (e.CellElement == null || e.CellElement.ColumnInfo == null || e.CellElement.RowInfo == null || !(e.CellElement is GridDataCellElement))
            {
                return;
            }
            string columnName = e.CellElement.ColumnInfo.Name;
            if (columnName == null || !columnName.StartsWith(CustomColumnPrefix))
            {
                return;
            }
            ProductCustomField field = FieldOfColumn(columnName);
            if (field == null || !field.IsPerUnitField)
            {
                return;
            }
            GridViewRowInfo row = e.CellElement.RowInfo;
            string stored = Convert.ToString(row.Cells[columnName].Value);
            int filled = clsProductCustomization.FilledCount(stored);
            int expected = PerUnitCount(row, field);
            string text = clsProductCustomization.DisplayValues(field, stored);
            // When the filled count differs from the required count, a prefix is added. Example: 2
            // values filled and a quantity of 3 gives "(2 از 3)" followed by the values; when both
            // counts are zero, only the values text is shown.
            if (filled != expected)
            {
                if (expected > 0 || filled > 0)
                {
                    text = "(" + filled.ToString() + " از " + expected.ToString() + ")" + (text.Length > 0 ? " " + text : "");
                }
            }
            // Only the painted text changes; the cell value keeps the raw stored string.
            e.CellElement.Text = clsDigits.Convert(text);
        }

        #endregion

        #region Product custom fields at invoice level (header/footer)

        // لیست فیلدهای سطح فاکتور و ورودی هر فیلد ساخته می شود
        private void BuildInvoiceLevelInputs()
        {
            // Creates one input control per invoice-level field in invoiceLevelInputs, keyed by
            // FieldID; InvoiceLevelInputs hands them out with their captions, then the inputs are
            // reset to defaults and any pending invoice is loaded.
            invoiceLevelFields = clsProductCustomization.ActiveFieldsSafe().Where(f => f.IsInvoiceLevelField).ToList();
            // در مشاهده فاکتور ورودی ها فقط خواندنی اند
            bool viewMode = IsViewMode();
            foreach (ProductCustomField field in invoiceLevelFields)
            {
                Control input;
                // YesNo and List fields get a drop-down list with a leading blank; all other types
                // get a text box limited to 2000 characters.
                if (field.FieldType == ProductFieldType.YesNo || field.FieldType == ProductFieldType.List)
                {
                    System.Windows.Forms.ComboBox combo = new System.Windows.Forms.ComboBox
                    {
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        RightToLeft = RightToLeft.Yes
                    };
                    combo.Items.Add("");
                    if (field.FieldType == ProductFieldType.YesNo)
                    {
                        combo.Items.AddRange(new object[] { "بله", "خیر" });
                    }
                    else
                    {
                        combo.Items.AddRange(field.Options().Cast<object>().ToArray());
                    }
                    // A WinForms ComboBox has no ReadOnly property, so non-editable combos are
                    // disabled instead.
                    combo.Enabled = field.InvoiceEditable && !viewMode;
                    // Any selection change locks the field unless the change is a fill made by
                    // code.
                    combo.SelectedIndexChanged += (s, e) => InvoiceLevelEdited(field);
                    input = combo;
                }
                else
                {
                    System.Windows.Forms.TextBox text = new System.Windows.Forms.TextBox
                    {
                        RightToLeft = RightToLeft.Yes,
                        MaxLength = 2000
                    };
                    // Date boxes get date input behaviour, number, amount and date boxes are
                    // marked as number boxes, and only number and amount boxes get numeric
                    // shortcuts.
                    if (field.FieldType == ProductFieldType.Date)
                    {
                        clsDateInput.Attach(text, DateRole.Operation);
                    }
                    if (field.FieldType == ProductFieldType.Number || field.FieldType == ProductFieldType.Amount || field.FieldType == ProductFieldType.Date)
                    {
                        clsDigits.MarkNumberBox(text);
                    }
                    if (field.FieldType == ProductFieldType.Number || field.FieldType == ProductFieldType.Amount)
                    {
                        clsNumericKeyShortcut.MarkNumeric(text, true);
                    }
                    text.ReadOnly = !field.InvoiceEditable || viewMode;
                    text.TextChanged += (s, e) => InvoiceLevelEdited(field);
                    // On leaving the box, the text is normalized the same way the grid normalizes
                    // after editing; the rewrite goes through SetInvoiceLevelText, so it does not
                    // lock the field by itself.
                    text.Leave += (s, e) =>
                    {
                        if (text.ReadOnly || field.FieldType == ProductFieldType.None || field.FieldType == ProductFieldType.MultiLine)
                        {
                            return;
                        }
                        string shown = clsProductCustomization.Display(field, clsProductCustomization.ToStored(field, text.Text));
                        if (shown != text.Text)
                        {
                            SetInvoiceLevelText(text, shown);
                        }
                    };
                    input = text;
                }
                input.Name = InvoiceFieldPrefix + field.FieldID.ToString();
                input.Font = txtDescription.Font;
                invoiceLevelInputs[field.FieldID] = input;
            }
            // Defaults are applied and locks cleared before a pending load, so values loaded from
            // the invoice override the defaults and lock their fields.
            ResetInvoiceLevelValues();
            // مقدار سطح فاکتوری که پیش از ساخت ورودی ها خواسته شده بود، پس از آماده شدن ورودی ها بارگذاری می شود
            if (lngInvoiceLevelPendingID > 0)
            {
                // The pending id is cleared before loading, so a load that is deferred again
                // records the id anew instead of being wiped afterwards.
                long pending = lngInvoiceLevelPendingID;
                lngInvoiceLevelPendingID = 0;
                LoadInvoiceLevelValues(pending);
            }
        }

        // برچسب و ورودی فیلد های یک جایگاه (هدر/فوتر)
        private List<KeyValuePair<string, Control>> InvoiceLevelInputs(InvoiceFieldPlace place)
        {
            // Keeps the order of invoiceLevelFields, skips fields that have no input, and pairs
            // each input with the caption from the current definition.
            return invoiceLevelFields.Where(f => f.InvoicePlace == place && invoiceLevelInputs.ContainsKey(f.FieldID))
                .Select(f => new KeyValuePair<string, Control>(f.Caption, invoiceLevelInputs[f.FieldID])).ToList();
        }

        // تعریف فیلدها دوباره خوانده می شود؛ ورودی فیلدهای حذف شده غیرفعال می گردد
        private void RefreshInvoiceLevelDefinitions()
        {
            // Keeps only fields that are still active invoice-level fields, replacing them with
            // fresh definition objects in the same order; fields added since the build get no
            // input.
            Dictionary<int, ProductCustomField> fresh = clsProductCustomization.ActiveFieldsSafe().Where(f => f.IsInvoiceLevelField)
                .ToDictionary(f => f.FieldID);
            invoiceLevelFields = invoiceLevelFields.Where(f => fresh.ContainsKey(f.FieldID)).Select(f => fresh[f.FieldID]).ToList();
            foreach (KeyValuePair<int, Control> pair in invoiceLevelInputs)
            {
                if (!fresh.ContainsKey(pair.Key))
                {
                    // Inputs of removed fields stay in place but are disabled.
                    pair.Value.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A user edit locks the field so later product choices do not overwrite it; writes made by
        /// code skip this.
        /// </summary>
        private void InvoiceLevelEdited(ProductCustomField field)
        {
            if (!bolFillingInvoiceLevel)
            {
                invoiceLevelLocked.Add(field.FieldID);
            }
        }

        // متن نمایشی در ورودی قرار داده می شود (برای کمبو: اگر گزینه نبود، افزوده می شود)
        private void SetInvoiceLevelText(Control input, string text)
        {
            // Saves and restores the flag in the same way as SetCustomCell, so nested writes keep
            // the outer state.
            bool previous = bolFillingInvoiceLevel;
            bolFillingInvoiceLevel = true;
            try
            {
                if (!(input is System.Windows.Forms.ComboBox combo))
                {
                    input.Text = text ?? "";
                    return;
                }
                // A null text is looked up as the empty option at index 0; a non-empty text not
                // among the options is appended, so stored values outside the current list still
                // show.
                int index = combo.Items.IndexOf(text ?? "");
                if (index < 0 && !string.IsNullOrEmpty(text))
                {
                    index = combo.Items.Add(text);
                }
                // When the empty text is not found, the blank option is selected.
                combo.SelectedIndex = Math.Max(0, index);
            }
            finally
            {
                bolFillingInvoiceLevel = previous;
            }
        }

        // نمایش مقدار ذخیره داخلی فیلد در ورودی آن
        private void SetInvoiceLevelValue(ProductCustomField field, string stored)
        {
            // Fields that have no input are ignored without error.
            if (invoiceLevelInputs.TryGetValue(field.FieldID, out Control input))
            {
                SetInvoiceLevelText(input, clsProductCustomization.Display(field, stored));
            }
        }

        // مقدار ذخیره داخلی فعلی فیلد (برای کمبو: عنوان گزینه به مقدار داخلی تبدیل می شود)
        private string InvoiceLevelValue(ProductCustomField field)
        {
            if (!invoiceLevelInputs.TryGetValue(field.FieldID, out Control input))
            {
                return "";
            }
            // With no combo selection, Convert.ToString gives an empty string before conversion to
            // stored form.
            string shown = input is System.Windows.Forms.ComboBox combo ? Convert.ToString(combo.SelectedItem) : input.Text;
            return clsProductCustomization.ToStored(field, shown);
        }

        // هر فاکتور جدید با مقدار پیش فرض هر فیلد شروع می شود
        private void ResetInvoiceLevelValues()
        {
            // Locks are cleared and defaults are written through SetInvoiceLevelText, so the
            // defaults do not lock the fields.
            invoiceLevelLocked.Clear();
            foreach (ProductCustomField field in invoiceLevelFields)
            {
                SetInvoiceLevelValue(field, clsProductCustomization.DefaultStored(field));
            }
        }

        // فیلدهای قفل نشده با مقدار کالا پر و سپس قفل می شوند
        private void FillInvoiceLevelFromProduct(Dictionary<int, string> product)
        {
            foreach (ProductCustomField field in invoiceLevelFields)
            {
                // Skips locked fields and absent or empty product values. Because a filled field
                // is then locked, the first product with a value wins: if row 1's product gives X
                // and row 2's gives Y, the field stays X.
                if (invoiceLevelLocked.Contains(field.FieldID) || !product.TryGetValue(field.FieldID, out string stored) || string.IsNullOrEmpty(stored))
                {
                    continue;
                }
                SetInvoiceLevelValue(field, stored);
                invoiceLevelLocked.Add(field.FieldID);
            }
        }

        // مقدار هدر/فوتر فاکتوری که نمایش داده می شود (اگر ورودی ها هنوز ساخته نشده باشند، پس از ساخت آن ها بارگذاری می شود)
        private void LoadInvoiceLevelValues(long invoiceId)
        {
            if (invoiceId <= 0)
            {
                return;
            }
            // When nothing has been built yet, the id is kept and loaded later by
            // BuildInvoiceLevelInputs.
            if (invoiceLevelInputs.Count == 0 && invoiceLevelFields.Count == 0)
            {
                lngInvoiceLevelPendingID = invoiceId;
                return;
            }
            try
            {
                Dictionary<int, string> values = clsInvoiceCustomValues.LoadInvoice(invoiceId);
                foreach (ProductCustomField field in invoiceLevelFields)
                {
                    // Fields missing from the saved data keep their current value and stay
                    // unlocked, so a product can still fill them; load errors are logged and leave
                    // the fields unchanged.
                    if (values.TryGetValue(field.FieldID, out string stored))
                    {
                        SetInvoiceLevelValue(field, stored);
                        invoiceLevelLocked.Add(field.FieldID);
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "مقدار فیلدهای هدر/فوتر فاکتور");
            }
        }

        // ذخیره فیلدهای هدر/فوتر فاکتور
        private void SaveInvoiceLevelValues(long invoiceId)
        {
            // With no invoice-level fields, SaveInvoice is not called; otherwise every field is
            // included, even when its value is empty.
            if (invoiceLevelFields.Count == 0)
            {
                return;
            }
            Dictionary<int, string> values = new Dictionary<int, string>();
            foreach (ProductCustomField field in invoiceLevelFields)
            {
                values[field.FieldID] = InvoiceLevelValue(field);
            }
            clsInvoiceCustomValues.SaveInvoice(invoiceId, values);
        }

        #endregion
    }
}
