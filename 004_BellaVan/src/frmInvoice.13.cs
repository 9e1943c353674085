/*
 * Adds invoice-level extras to the invoice form, in three groups that share the grid `grdFactor`.
 * Profit actions show either the stored profit of a saved invoice per cost method or a live
 * calculation built from the current grid rows. Amount checks stop rows with no price or total
 * from being saved or left when the option forbids it. Products of types 2 and 4 are held at
 * quantity 1, and type 2 rows get their amount from a dialog. A per-user column layout (visibility
 * and order) is stored as text options; `SetupInvoiceColumnLayout` must run first, because the
 * other layout methods do nothing until `bolColumnLayoutReady` is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        #region عملیات مربوط به مدارک این فاکتور
        /// <summary>
        /// Picks the invoice whose stored profit can be shown, or 0 for none. An id saved during
        /// this session wins. Otherwise the id of the invoice opened for edit or view is used, but
        /// only for types other than purchase and sale. So a purchase or sale opened from the list
        /// reports 0 until it is saved here.
        /// </summary>
        private long SavedProfitInvoiceID()
        {
            if (!ProfitApplies || !clsAccess.CanSeeCost) return 0L;
            if (lngLastSavedInvoiceID > 0L) return lngLastSavedInvoiceID;
            if (!ProfitMenuApplies && TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0L)
                return TblInvoiceForEditOrView.InvoiceID;
            return 0L;
        }

        private void AddSavedProfitAction()
        {
            // The Visible lambda calls SavedProfitInvoiceID each time it is evaluated, so the
            // action is visible only while there is a saved id to report.
            docActions.Extras.Add(new clsDocActions.Extra
            {
                Title = "سود این فاکتور",
                Description = "سود فاکتور ذخیره‌شده به هر روش بهای تمام‌شده",
                Glyph = '\uE9D9'.ToString(),
                Visible = () => SavedProfitInvoiceID() > 0L,
                Run = ShowSavedInvoiceProfit
            });
        }

        private void ShowSavedInvoiceProfit()
        {
            // An empty result (no access, no rows, or a failed query) is replaced by a fixed
            // notice instead of showing a blank box.
            string txtProfit = InvoiceProfitText(SavedProfitInvoiceID());
            AppMessageBox.Show(this, txtProfit.Length > 0 ? txtProfit : "سودی برای این فاکتور محاسبه نشد.",
                "سود فاکتور", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Builds a header line plus one line per cost method. Each profit is rounded to whole
        /// units and written as sign plus absolute value with group separators. A negative value on
        /// a non-return invoice gets a loss marker; on a sales return a negative value already
        /// means reduced profit, so no marker is added.
        /// </summary>
        private string InvoiceProfitText(long invoiceId)
        {
            if (!ProfitApplies || invoiceId <= 0 || !clsAccess.CanSeeCost) return "";
            List<BellaVan.Classes.clsCostOfGoods.InvoiceProfit> profits;
            // Any exception from the profit query is swallowed and turned into empty text.
            try { profits = BellaVan.Classes.clsCostOfGoods.InvoiceProfits(invoiceId); }
            catch (Exception) { return ""; }
            if (profits.Count == 0) return "";

            bool bolReturn = (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.BackFromSale);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(bolReturn
                ? "سود برگشت از فروش (منفی = کاهش سود)"
                : "سود این فاکتور بر اساس بهای تمام‌شده");
            foreach (BellaVan.Classes.clsCostOfGoods.InvoiceProfit item in profits)
            {
                // Example: a profit of -1234.6 rounds to -1235 and is written as "-1,235",
                // followed by the loss marker unless this is a return invoice.
                decimal Money = Math.Round(item.Profit, 0);
                builder.AppendLine();
                builder.Append(BellaVan.Classes.clsCostOfGoods.MethodName(item.Method) + " : "
                    + (Money < 0 ? "-" : "") + Math.Abs(Money).ToString("#,0")
                    + (Money < 0 && !bolReturn ? "  (زیان)" : ""));
            }
            return clsDigits.Convert(builder.ToString());
        }

        /// <summary>
        /// True only for purchase and sale invoices. This gates the live-calculation action and
        /// also blocks the edit/view fallback in SavedProfitInvoiceID.
        /// </summary>
        private bool ProfitMenuApplies
        {
            get
            {
                return _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PURCHASE
                    || _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Sale;
            }
        }

        /// <summary>
        /// Registers the live calculation, which works on unsaved grid contents. It is visible for
        /// purchase and sale invoices when the user may see cost.
        /// </summary>
        private void AddProfitAction()
        {
            docActions.Extras.Add(new clsDocActions.Extra
            {
                Title = "محاسبه سود این فاکتور",
                Description = "سود یا زیان فاکتور با روش بهای تمام‌شده دلخواه",
                Glyph = '\uE9D9'.ToString(),
                Visible = () => ProfitMenuApplies && clsAccess.CanSeeCost,
                Run = ShowInvoiceProfit
            });
        }

        // اعداد فارسی/عربی در جعبه‌های عددی کنترل را لاتین می‌کند (پنجره سود با این جعبه‌ها محاسبه می‌کند)
        private static string LatinDigits(string text)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(text)) return text;
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Shifts Extended Arabic-Indic digits (U+06F0–U+06F9) and Arabic-Indic digits
                // (U+0660–U+0669) by their offset from zero, for example '۳' minus '۰' is 3,
                // giving '3'. All other characters are left as they are.
                if (chars[i] >= '۰' && chars[i] <= '۹') chars[i] = (char)('0' + (chars[i] - '۰'));
                else if (chars[i] >= '٠' && chars[i] <= '٩') chars[i] = (char)('0' + (chars[i] - '٠'));
            }
            return new string(chars);
        }

        /// <summary>
        /// Collects one line per grid row that has a product id, passes them with the invoice-level
        /// discount, price date and editing id to clsInvoiceProfitCalc.Prepare, and shows the
        /// result in a modal window.
        /// </summary>
        private void ShowInvoiceProfit()
        {
            List<BellaVan.Classes.clsInvoiceProfitCalc.Line> Lines = new List<BellaVan.Classes.clsInvoiceProfitCalc.Line>();
            foreach (Telerik.WinControls.UI.GridViewRowInfo grdRow in grdFactor.Rows)
            {
                object ProductIdValue = grdRow.Cells["clmProductId"].Value;
                // Rows with no product id, such as blank rows, are skipped.
                if (ProductIdValue == null || Convert.ToString(ProductIdValue).Length == 0) continue;
                // The net total is the row total minus the row discount amount. For example, a
                // total of 500000 with a discount of 50000 gives 450000.
                Lines.Add(new BellaVan.Classes.clsInvoiceProfitCalc.Line
                {
                    ProductID = Convert.ToInt64(ProductIdValue),
                    ProductName = Convert.ToString(grdRow.Cells[cName].Value),
                    Quantity = ToDec(grdRow.Cells[cQty].Value),
                    NetTotal = ToDec(grdRow.Cells[cTotal].Value) - ToDec(grdRow.Cells[cDiscA].Value)
                });
            }
            // With no product rows there is nothing to calculate, so a notice is shown and the
            // window is not opened.
            if (Lines.Count == 0)
            {
                AppMessageBox.Show(this, "هنوز ردیف کالایی در فاکتور نیست.", "سود فاکتور",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            BellaVan.Classes.clsInvoiceProfitCalc Data;
            try
            {
                // The discount text box may contain Persian or Arabic digits, so it is converted
                // with LatinDigits before ToDec reads it.
                Data = BellaVan.Classes.clsInvoiceProfitCalc.Prepare(Lines,
                    ToDec(LatinDigits(txtDiscount.Text)),
                    SalePriceDate,
                    SalePriceEditingInvoiceID);
            }
            catch (Exception ex)
            {
                // A failure in Prepare is shown with the exception message, and no window opens.
                AppMessageBox.Show(this, "خطا در محاسبه سود فاکتور:\n" + ex.Message,
                    "سود فاکتور", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string DocNumber = txtDocumentNumber.Text.Trim();
            // The window title is the type title, plus the document number only when one has been
            // entered.
            string Title = TypeTitle()
                + (DocNumber.Length > 0 ? "  •  شماره " + DocNumber : "");
            // The using block disposes the modal window once ShowDialog returns.
            using (BellaVan.Forms.frmInvoiceProfit frm = new BellaVan.Forms.frmInvoiceProfit(Data, "سود یا زیان این فاکتور",
                clsDigits.Convert(Title)))
            {
                frm.ShowDialog(this);
            }
        }

        // تنظیمات ← «ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد»
        private bool ZeroAmountAllowed
        {
            get
            {
                // Consignment invoice types always allow zero amounts, whatever the option says.
                // For other types, an error while reading the option counts as not allowed.
                if (BellaVan.Classes.clsConsignment.IsConsignment((byte)_InvoiceType)) return true;
                try { return clsOption.AllowZeroAmountInvoice; }
                catch (Exception) { return false; }
            }
        }

        /// <summary>
        /// A row counts as zero-amount only when it has a product id, both price and total are
        /// zero, and its product is missing or is not type 2.
        /// </summary>
        private bool IsZeroAmountRow(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            object ProductIdValue = row.Cells["clmProductId"].Value;
            if (ProductIdValue == null || Convert.ToString(ProductIdValue).Length == 0) return false;
            if (ToDec(row.Cells[cPrice].Value) != 0) return false;
            if (ToDec(row.Cells[cTotal].Value) != 0) return false;
            TblProduct Product = ProductOfRow(row);
            return Product == null || Product.ProductTypeID != 2;
        }

        private bool ConfirmInvoiceAmounts()
        {
            // Returns true when saving may go ahead. When zero amounts are not allowed, every
            // zero-amount row is collected and reported in one message.
            if (ZeroAmountAllowed) return true;
            // While inline entry is active, the entry row is left out of this check; otherwise all
            // rows are checked.
            List<Telerik.WinControls.UI.GridViewRowInfo> ZeroRows = grdFactor.Rows
                .Where(r => !bolInlineReady || !IsEntryRow(r))
                .Where(IsZeroAmountRow)
                .ToList();
            if (ZeroRows.Count == 0) return true;

            // Lists at most ten rows as 1-based index plus name. For example, with 13 offending
            // rows, ten are listed and the text ends with "and 3 other rows".
            string numbers = string.Join("، ",
                ZeroRows.Take(10).Select(r => (r.Index + 1) + " (" + Convert.ToString(r.Cells[cName].Value) + ")"));
            if (ZeroRows.Count > 10) numbers += " و " + (ZeroRows.Count - 10) + " ردیف دیگر";
            AppMessageBox.Show(this,
                clsDigits.Convert((ZeroRows.Count == 1 ? "مبلغ ردیف " : "مبلغ ردیف‌های ") + numbers
                + " وارد نشده است.\n\nبرای ثبت فاکتور بدون مبلغ، در تنظیمات ← فاکتور گزینه "
                + "«ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد» را روشن کنید."),
                "فاکتور بدون مبلغ", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Focus moves to the price cell of the first offending row, but only while inline
            // entry is active.
            if (bolInlineReady) GotoCell(ZeroRows[0], cPrice);
            return false;
        }

        private bool AllowLeaveZeroAmount(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            // The single-row form of the check: a false result keeps the user on this row's price
            // cell.
            if (ZeroAmountAllowed || !IsZeroAmountRowOrEntry(row)) return true;
            AppMessageBox.Show(this,
                clsDigits.Convert("مبلغ فی یا مبلغ کل این ردیف را وارد کنید.\n\nبرای ثبت فاکتور بدون مبلغ، در تنظیمات ← فاکتور گزینه "
                + "«ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد» را روشن کنید."),
                "فاکتور بدون مبلغ", MessageBoxButtons.OK, MessageBoxIcon.Information);
            GotoCell(row, cPrice);
            return false;
        }

        private bool IsZeroAmountRowOrEntry(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            // For the entry row, the product comes from ucProductSelect1 rather than the grid, and
            // no product id is required. An entry row with zero price and total and no product
            // selected therefore also blocks leaving.
            if (!IsEntryRow(row)) return IsZeroAmountRow(row);
            BellaVan.TblProduct Current = ucProductSelect1.TblProductInstance;
            return ToDec(row.Cells[cPrice].Value) == 0 && ToDec(row.Cells[cTotal].Value) == 0
                && (Current == null || Current.ProductTypeID != 2);
        }

        /// <summary>
        /// Returns the product type (2 or 4) when the row's quantity is fixed at 1, and 0
        /// otherwise. It also returns 0 for null rows, rows that are not data rows, rows with no
        /// ViewTemplate, or a failed product lookup.
        /// </summary>
        private byte FixedQuantityKind(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            if (row == null || !(row is Telerik.WinControls.UI.GridViewDataRowInfo) || row.ViewTemplate == null)
                return 0;
            BellaVan.TblProduct Product;
            try { Product = ProductOfRow(row); }
            catch (Exception) { return 0; }
            if (Product == null) return 0;
            // On the entry row, the name cell must still equal the product's name. A row whose
            // typed name no longer matches its product is not treated as fixed.
            if (IsEntryRow(row) && Convert.ToString(row.Cells[cName].Value) != Product.ProductName) return 0;
            if (Product.ProductTypeID != 4 && Product.ProductTypeID != 2) return 0;
            return Product.ProductTypeID;
        }

        private bool IsDiscountRow(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            return FixedQuantityKind(row) == 2;
        }

        /// <summary>
        /// Sets quantity to 1 and clears the second and third quantity cells. Those columns are
        /// checked first because the grid may not contain them.
        /// </summary>
        private void PrepareFixedQuantity(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            if (FixedQuantityKind(row) == 0) return;
            row.Cells[cQty].Value = 1m;
            if (grdFactor.Columns.Contains(cQty2)) row.Cells[cQty2].Value = null;
            if (grdFactor.Columns.Contains(cQty3)) row.Cells[cQty3].Value = null;
        }

        private string RedirectFixedQuantity(Telerik.WinControls.UI.GridViewRowInfo row, string col)
        {
            // Moving into any quantity column of a fixed-kind row is sent to the price column
            // instead. Quantity is reset only when it is not already 1.
            if (!IsQtyCol(col) || FixedQuantityKind(row) == 0) return col;
            if (ToDec(row.Cells[cQty].Value) != 1) PrepareFixedQuantity(row);
            return cPrice;
        }

        /// <summary>
        /// Returns true when the row's product has a fixed kind and has been handled. Type 2 opens
        /// the discount dialog through BeginInvoke, so it runs after the current event handler
        /// returns; type 4 just moves to the price cell.
        /// </summary>
        private bool AfterKindResolved(Telerik.WinControls.UI.GridViewRowInfo row, bool entry)
        {
            byte kind = FixedQuantityKind(row);
            if (kind == 0) return false;
            PrepareFixedQuantity(row);
            if (kind == 2) this.BeginInvoke(new Action(() => OpenDiscountEntry(row, entry)));
            else GotoCell(row, cPrice);
            return true;
        }

        /// <summary>
        /// Sums the after-discount totals of all rows except the given row, the entry row and type
        /// 2 rows. This sum is the amount a discount row can be taken from.
        /// </summary>
        private decimal DiscountBasis(Telerik.WinControls.UI.GridViewRowInfo except)
        {
            decimal Sum = 0;
            foreach (Telerik.WinControls.UI.GridViewRowInfo grdRow in grdFactor.Rows)
            {
                if (grdRow == except || IsEntryRow(grdRow)) continue;
                BellaVan.TblProduct Product = ProductOfRow(grdRow);
                if (Product != null && Product.ProductTypeID == 2) continue;
                decimal drwRowTotal = ToDec(grdRow.Cells["clmTotalAmountAfterDsicount"].Value);
                // When the after-discount cell is zero, total minus row discount is used instead.
                // For example, total 320000 with discount 20000 adds 300000.
                if (drwRowTotal == 0) drwRowTotal = ToDec(grdRow.Cells[cTotal].Value) - ToDec(grdRow.Cells[cDiscA].Value);
                Sum += drwRowTotal;
            }
            return Sum;
        }

        private void OpenDiscountEntry(Telerik.WinControls.UI.GridViewRowInfo row, bool entry)
        {
            // Nothing happens for detached rows or a read-only grid. A pending cell edit is ended
            // first, so DiscountBasis and the price cell read committed values.
            if (row == null || row.ViewTemplate == null || grdFactor.ReadOnly) return;
            if (grdFactor.IsInEditMode) grdFactor.EndEdit();
            decimal drwAvailable = DiscountBasis(row);
            // The dialog gets the current amount as an absolute value, whatever sign is stored in
            // the price cell.
            decimal drwCurrent = Math.Abs(ToDec(row.Cells[cPrice].Value));
            bool bolDecimals = clsNumberDisplay.DecimalsAllowed(grdFactor);
            using (frmDiscountEntry frm = new frmDiscountEntry(Convert.ToString(row.Cells[cName].Value),
                drwAvailable, drwCurrent, bolDecimals))
            {
                // On cancel nothing changes; an entry row just gets focus back on its price cell.
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    if (entry) GotoCell(row, cPrice);
                    return;
                }
                PrepareFixedQuantity(row);
                row.Cells[cPrice].Value = frm.Amount;
                string strDesc = Convert.ToString(row.Cells[cDesc].Value).Trim();
                // The description is overwritten only when it is empty or ends with
                // DiscountDescSuffix, so text the user typed is kept. A percent of 12.5 is written
                // as "12.5" and 10 as "10"; a percent of 0 clears the description.
                if (strDesc.Length == 0 || strDesc.EndsWith(DiscountDescSuffix))
                    row.Cells[cDesc].Value = frm.Percent > 0
                        ? clsDigits.Convert(frm.Percent.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)) + DiscountDescSuffix
                        : null;
            }
            if (entry)
            {
                // On the entry row the total is set equal to the price, since quantity is 1,
                // before the row is committed. An existing row is recalculated from its price
                // instead, and focus returns to the entry row.
                row.Cells[cTotal].Value = ToDec(row.Cells[cPrice].Value);
                CommitEntryRow(row);
            }
            else
            {
                RecalcRow(row, cPrice);
                FocusEntry();
            }
        }

        private bool TryOpenDiscountFromCell(Telerik.WinControls.UI.GridViewRowInfo row, string col)
        {
            // Clicking price, total or a quantity column of a type 2 row opens the discount dialog
            // after the event returns. The true result tells the caller the cell was handled.
            if (col == cPrice || col == cTotal || IsQtyCol(col))
                if (IsDiscountRow(row))
                {
                    this.BeginInvoke(new Action(() => OpenDiscountEntry(row, IsEntryRow(row))));
                    return true;
                }
            return false;
        }

        private bool FormatFixedQuantityCell(Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            // Only quantity cells of fixed-kind rows get the flat single-colour muted fill. The
            // return value tells the caller whether this method styled the cell.
            if (e.CellElement.ColumnInfo == null || !IsQtyCol(e.CellElement.ColumnInfo.Name)) return false;
            if (FixedQuantityKind(e.CellElement.RowInfo) == 0) return false;
            e.CellElement.DrawFill = true;
            e.CellElement.NumberOfColors = 1;
            e.CellElement.BackColor = Color.FromArgb(241, 245, 249);
            e.CellElement.ForeColor = Color.FromArgb(148, 163, 184);
            return true;
        }
        #endregion

        #region چیدمان ستون\u200Cها (مستقل از پارامتر مدیر)
        /// <summary>
        /// Keys are the prefix plus the short user id; the per-type key adds "_" and the numeric
        /// invoice type, for example "_3" for type 3.
        /// </summary>
        string ColumnLayoutKeyAll { get { return ColumnLayoutPrefix + clsPublic.shortUserID; } }
        string ColumnLayoutKeyOf(byte bytType) { return ColumnLayoutPrefix + clsPublic.shortUserID + "_" + bytType; }
        #endregion

        private void SetupInvoiceColumnLayout()
        {
            // Runs only once. The column order is recorded before any layout moves columns, so it
            // stays the default order used when nothing is saved.
            if (bolColumnLayoutReady) return;
            foreach (Telerik.WinControls.UI.GridViewDataColumn c in grdFactor.Columns)
                columnDefaultOrder.Add(c.Name);
            CaptureColumnSettingVisibility();
            // The ready flag must be set before ApplyInvoiceColumnLayout, which returns at once
            // while it is false.
            bolColumnLayoutReady = true;
            ApplyInvoiceColumnLayout();
            grdFactor.ContextMenuOpening += grdFactor_ColumnsContextMenuOpening;
            try
            {
                // A failure to hook CollectionChanged is ignored, and the rest of the setup stays
                // in place.
                grdFactor.Columns.CollectionChanged += grdFactor_ColumnsCollectionChanged;
            }
            catch (Exception) { }
        }

        private void CaptureColumnSettingVisibility()
        {
            // Only the first visibility seen for each column is stored. Later calls do not
            // overwrite it, so a column that this layout has hidden is not recorded as switched
            // off in settings.
            foreach (Telerik.WinControls.UI.GridViewDataColumn c in grdFactor.Columns)
            {
                if (!string.IsNullOrEmpty(c.Name) && !columnSettingVisible.ContainsKey(c.Name))
                    columnSettingVisible[c.Name] = c.IsVisible;
            }
        }

        private bool IsCustomizableColumn(Telerik.WinControls.UI.GridViewDataColumn c)
        {
            // A column is customizable when it is named, appears in the column chooser, and is
            // either visible in the recorded settings, listed in SettingInvoiceColumns, or named
            // with CustomColumnPrefix.
            if (string.IsNullOrEmpty(c.Name) || !c.VisibleInColumnChooser) return false;
            bool bolSettingOn;
            return (columnSettingVisible.TryGetValue(c.Name, out bolSettingOn) && bolSettingOn)
                || SettingInvoiceColumns.Contains(c.Name)
                || c.Name.StartsWith(CustomColumnPrefix);
        }

        /// <summary>
        /// Reads the per-type layout first and falls back to the all-types key. Read errors give an
        /// empty list.
        /// </summary>
        private List<KeyValuePair<string, bool>> LoadColumnLayout()
        {
            List<KeyValuePair<string, bool>> result = new List<KeyValuePair<string, bool>>();
            string strSaved = null;
            try
            {
                strSaved = clsOption.TextOptionGet(ColumnLayoutKeyOf((byte)_InvoiceType));
                if (string.IsNullOrEmpty(strSaved)) strSaved = clsOption.TextOptionGet(ColumnLayoutKeyAll);
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(strSaved)) return result;
            // The format is "name:1;name:0". Each entry is split at its last colon, so names may
            // contain colons. Entries with no colon, or with a colon at the start, are skipped.
            // Any value other than "0" means visible; for example, "a:1;b:0" gives a visible and b
            // hidden.
            foreach (string part in strSaved.Split(';'))
            {
                int iTelbebex = part.LastIndexOf(':');
                if (iTelbebex <= 0) continue;
                result.Add(new KeyValuePair<string, bool>(part.Substring(0, iTelbebex), part.Substring(iTelbebex + 1) != "0"));
            }
            return result;
        }

        private static string ColumnLayoutText(IEnumerable<KeyValuePair<string, bool>> layout)
        {
            // Writes the same "name:1/0" entries, joined by ';', that LoadColumnLayout parses.
            return string.Join(";", layout.Select(p => p.Key + ":" + (p.Value ? "1" : "0")));
        }

        /// <summary>
        /// Each customizable column is shown only when it is on in the recorded settings and on for
        /// the user. The user value defaults to true when it is not saved, and is forced to true
        /// for mandatory columns.
        /// </summary>
        private void ApplyInvoiceColumnLayout()
        {
            if (!bolColumnLayoutReady || this.IsDisposed) return;
            CaptureColumnSettingVisibility();
            List<KeyValuePair<string, bool>> Layout = LoadColumnLayout();
            // The flag is raised during the moves and visibility changes below, and it is cleared
            // in finally even when an error is logged.
            bolApplyingColumnLayout = true;
            try
            {
                Dictionary<string, bool> Saved = new Dictionary<string, bool>();
                foreach (KeyValuePair<string, bool> p in Layout) Saved[p.Key] = p.Value;
                foreach (Telerik.WinControls.UI.GridViewDataColumn c in grdFactor.Columns)
                {
                    if (!IsCustomizableColumn(c)) continue;
                    bool bolAdminVisible = columnSettingVisible[c.Name];
                    bool bolUserVisible;
                    if (!Saved.TryGetValue(c.Name, out bolUserVisible) || MandatoryInvoiceColumns.Contains(c.Name))
                        bolUserVisible = true;
                    c.IsVisible = bolAdminVisible && bolUserVisible; // خاموش ← حتی اگر کاربر روشن گذاشته
                }
                // The order uses the saved names that still exist in the grid. When there are
                // none, the default order of customizable columns is used.
                List<string> Order = Layout.Select(p => p.Key)
                    .Where(n => grdFactor.Columns.Contains(n)).ToList();
                if (Order.Count == 0)
                    Order = columnDefaultOrder.Where(n => grdFactor.Columns.Contains(n) && IsCustomizableColumn(grdFactor.Columns[n])).ToList();
                if (Order.Count > 1)
                {
                    // Takes the current indexes of the ordered columns, sorted ascending, then
                    // moves each named column in turn to the next of those positions.
                    List<int> Blocks = Order.Select(n => grdFactor.Columns.IndexOf(grdFactor.Columns[n]))
                        .OrderBy(i => i).ToList();
                    for (int i = 0; i < Order.Count; i++)
                    {
                        int iTarget = grdFactor.Columns.IndexOf(grdFactor.Columns[Order[i]]);
                        if (iTarget != Blocks[i]) grdFactor.Columns.Move(iTarget, Blocks[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چیدمان ستون\u200Cهای فاکتور");
            }
            finally { bolApplyingColumnLayout = false; }
        }

        private List<KeyValuePair<string, bool>> CurrentColumnLayout()
        {
            // If a name appears more than once in the saved layout, its first entry wins.
            Dictionary<string, bool> Saved = LoadColumnLayout().GroupBy(p => p.Key)
                .ToDictionary(g => g.Key, g => g.First().Value);
            List<KeyValuePair<string, bool>> result = new List<KeyValuePair<string, bool>>();
            foreach (Telerik.WinControls.UI.GridViewDataColumn c in grdFactor.Columns)
            {
                if (!IsCustomizableColumn(c)) continue;
                // For columns switched off in settings, the grid always hides them, so the user's
                // saved choice (default true) is kept instead of being recorded as false.
                bool bolVisible = columnSettingVisible[c.Name] ? c.IsVisible
                    : (!Saved.ContainsKey(c.Name) || Saved[c.Name]);
                result.Add(new KeyValuePair<string, bool>(c.Name, bolVisible));
            }
            return result;
        }

        private void SaveColumnLayout(List<KeyValuePair<string, bool>> layout, bool bolAllTypes)
        {
            // A null layout is stored as null.
            string strValue = layout == null ? null : ColumnLayoutText(layout);
            if (bolAllTypes)
            {
                // Saving for all types writes the shared key and clears every per-type key that
                // holds a value. LoadColumnLayout then falls back to the shared layout for every
                // type.
                clsOption.TextOptionSet(ColumnLayoutKeyAll, strValue);
                foreach (object objType in System.Enum.GetValues(
                    typeof(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)))
                {
                    string strKey = ColumnLayoutKeyOf(System.Convert.ToByte(objType));
                    if (!string.IsNullOrEmpty(clsOption.TextOptionGet(strKey)))
                        clsOption.TextOptionSet(strKey, null);
                }
            }
            else
            {
                clsOption.TextOptionSet(ColumnLayoutKeyOf((byte)_InvoiceType), strValue);
            }
        }

        private void CustomizeInvoiceColumns()
        {
            if (!bolColumnLayoutReady) return;
            // Ends any cell edit first, then lists the customizable columns in their current grid
            // order for the dialog.
            if (grdFactor.IsInEditMode) grdFactor.EndEdit();
            List<frmInvoiceColumns.Item> items = new List<frmInvoiceColumns.Item>();
            Dictionary<string, bool> current = CurrentColumnLayout().ToDictionary(p => p.Key, p => p.Value);
            foreach (Telerik.WinControls.UI.GridViewDataColumn c in grdFactor.Columns)
            {
                if (!current.ContainsKey(c.Name)) continue;
                items.Add(new frmInvoiceColumns.Item
                {
                    Name = c.Name,
                    Caption = string.IsNullOrEmpty(c.HeaderText) ? c.Name : c.HeaderText,
                    Visible = current[c.Name],
                    Mandatory = MandatoryInvoiceColumns.Contains(c.Name),
                    OffInSettings = !columnSettingVisible[c.Name]
                });
            }
            // The reset order is the recorded default order, followed by any customizable columns
            // that are not in it.
            List<string> defaults = columnDefaultOrder.Where(n => current.ContainsKey(n)).ToList();
            defaults.AddRange(current.Keys.Where(n => !defaults.Contains(n)));

            using (frmInvoiceColumns frm = new frmInvoiceColumns(items, defaults, strInvoiceTypeName))
            {
                if (frm.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Mandatory columns are always saved as visible, whatever the dialog returns.
                    SaveColumnLayout(frm.Result.Select(i => new KeyValuePair<string, bool>(i.Name, i.Visible || i.Mandatory)).ToList(), frm.AllTypes);
                }
                catch (Exception ex)
                {
                    // If saving fails, the error is shown and the layout is not reapplied.
                    AppMessageBox.Show(this, "چیدمان ستون\u200Cها ذخیره نشد:\n" + ex.Message,
                        "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            ApplyInvoiceColumnLayout();
        }

        private void grdFactor_ColumnsContextMenuOpening(object sender, Telerik.WinControls.UI.ContextMenuOpeningEventArgs e)
        {
            if (!bolColumnLayoutReady || e.ContextMenu == null) return;
            // Column header menus are cleared so they show only the layout item. Other menus that
            // already have items get a separator before it.
            if (e.ContextMenuProvider is Telerik.WinControls.UI.GridHeaderCellElement)
                e.ContextMenu.Items.Clear();
            else if (e.ContextMenu.Items.Count > 0)
                e.ContextMenu.Items.Add(new Telerik.WinControls.UI.RadMenuSeparatorItem());
            Telerik.WinControls.UI.RadMenuItem mnuLayout =
                new Telerik.WinControls.UI.RadMenuItem("سفارشی‌سازی ستون‌های جدول (نمایش و ترتیب)...");
            // The click is deferred with BeginInvoke, so the dialog opens after the menu click
            // handler has returned.
            mnuLayout.Click += delegate { this.BeginInvoke(new Action(CustomizeInvoiceColumns)); };
            e.ContextMenu.Items.Add(mnuLayout);
        }
    }
}
