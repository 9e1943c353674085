/*
 * Drives inline editing of the invoice grid grdFactor: digit keys open a numeric cell for editing,
 * the editor's text is regrouped with thousands separators as the user types, and the three
 * quantity units are kept in step through each product's unit counts. It also resolves a typed
 * model code or a search pick into a product. Committing the entry row copies the row's cells into
 * the entry fields and runs btnAdd_Click. RecalcRow turns a changed quantity, price, discount or
 * total into the row's amounts and the invoice total. The flags bolRowGuard, bolTypeToEdit and
 * bolFormattingNumber stop the handlers from re-entering each other, and ApplyModernTheme restyles
 * the form's controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Globalization;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using GroupBox = System.Windows.Forms.GroupBox;
using Button = System.Windows.Forms.Button;
using System.Reflection;
using ObvaVo.Windows.Forms;
using System.Data;
using System.Text;
using System.Security.Principal;
using System.Web.Services;

namespace BellaVan
{
    public partial class frmInvoice : BellaVan.frmJaltelin
    {
        #region ModernUI

        /// <summary>ردیف بی‌تعداد — پرسش با دیالوگ اختصاصی RTL.</summary>
        private void AskZeroRow(GridViewRowInfo row)
        {
            // A row already detached from its template has no ViewTemplate, so nothing is asked
            // for it. An open editor is cancelled first so its pending value can't be written back
            // while the dialog is up.
            if (row == null || row.ViewTemplate == null) return;
            if (grdFactor.IsInEditMode) grdFactor.CancelEdit();
            bool entry = IsEntryRow(row);
            // The entry row gets a wording without a row number, and other rows name their 1-based
            // position. Yes clears the entry row or deletes a body row, and any other answer sends
            // focus back to the quantity cell.
            if (AppMessageBox.Show(
                    entry ? "تعداد این ردیف صفر است.\nردیف پاک شود؟"
                          : "تعداد ردیف " + (row.Index + 1) + " صفر است.\nاین ردیف حذف شود؟",
                    "ردیف بدون تعداد",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading) != DialogResult.Yes)
            {
                GotoCell(row, cQty);
                return;
            }
            if (entry) ClearEntryRow(row);
            else DeleteRowNow(row);
        }

        /// <summary>
        /// Only these three names count as quantity columns, and comparison is by exact name.
        /// </summary>
        private static bool IsQtyCol(string n) =>
            n == cQty || n == cQty2 || n == cQty3;

        /// <summary>آخرین ستون تعداد قابل‌مشاهده.</summary>
        private string LastQtyCol()
        {
            // Checks the third unit first, then the second. The base quantity column is the
            // fallback even when it is hidden.
            if (IsVisibleCol(cQty3)) return cQty3;
            if (IsVisibleCol(cQty2)) return cQty2;
            return cQty;
        }

        /// <summary>
        /// وقتی ارزش افزوده جداگانه نمایش داده می‌شود و مالیات ردیف فعال است،
        /// ثبت بلافاصله بعد از تعداد مجاز نیست.
        /// </summary>
        private bool CanCommitAfterQuantity()
        {
            // Returns false only when the separate-VAT option is on and the row-tax box exists and
            // is checked. Every other combination allows committing right after the quantity.
            if (!clsOption.KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane) return true;
            if (chkRowTax == null || !chkRowTax.Checked) return true;
            return false;
        }

        /// <summary>محصول مرتبط با ردیف (ردیف جدید رو از entry می‌گیره).</summary>
        private TblProduct ProductOfRow(GridViewRowInfo row)
        {
            // The entry row is not bound to a product id yet, so its product comes from the
            // selector control.
            if (IsEntryRow(row)) return ucProductSelect1.TblProductInstance;
            object o = row.Cells["clmProductid"].Value;
            if (o == null) return null;
            long id = Convert.ToInt64(o);
            TblProduct p;
            // Lookups are cached by product id. A missing product is also stored, as null, so
            // later calls return null without querying again.
            if (!productCache.TryGetValue(id, out p))
            {
                p = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                     .Where(x => x.ProductID == id).FirstOrDefault();
                productCache[id] = p;
            }
            return p;
        }

        /// <summary>تبدیل خودکار بین تعداد واحدها بر اساس ضریب هر واحد.</summary>
        private void SyncUnits(GridViewRowInfo row, string edited)
        {
            // With neither secondary unit column visible there is nothing to keep in step.
            if (!IsVisibleCol(cQty2) && !IsVisibleCol(cQty3)) return;
            TblProduct prod = ProductOfRow(row);
            if (prod == null) return;
            decimal per2 = prod.Unit2Count ?? 0;   // تعداد واحد دوم در هر واحد اصلی
            decimal per3 = prod.Unit3Count ?? 0;   // تعداد واحد سوم در هر واحد اصلی

            // Starts from the base quantity. It is replaced below when a secondary unit column was
            // the one edited.
            decimal qty = ToDec(row.Cells[cQty].Value);

            // Editing a secondary unit converts back to the base quantity. For example, with
            // Unit2Count 12, typing 24 in cQty2 gives 24 / 12 = 2 in cQty, rounded to 4 decimals.
            // A zero or negative value, or a missing count, leaves every cell untouched.
            if (edited == cQty2)
            {
                decimal v = ToDec(row.Cells[cQty2].Value);
                if (v <= 0 || per2 <= 0) return;
                qty = Math.Round(v / per2, 4);
                row.Cells[cQty].Value = qty;
            }
            else if (edited == cQty3)
            {
                decimal v = ToDec(row.Cells[cQty3].Value);
                if (v <= 0 || per3 <= 0) return;
                qty = Math.Round(v / per3, 4);
                row.Cells[cQty].Value = qty;
            }

            // Fills every visible unit column other than the edited one from the base quantity. In
            // the example above, with Unit3Count 6, cQty3 becomes 2 × 6 = 12.
            if (qty <= 0) return;
            if (edited != cQty2 && per2 > 0 && IsVisibleCol(cQty2))
                row.Cells[cQty2].Value = qty * per2;
            if (edited != cQty3 && per3 > 0 && IsVisibleCol(cQty3))
                row.Cells[cQty3].Value = qty * per3;
        }

        private static bool IsNumericCol(string n)
        {
            // Membership test against the NumericCols array, which decides which columns accept
            // type-to-edit.
            return Array.IndexOf(NumericCols, n) >= 0;
        }

        private static char LatinDigit(char ch)
        {
            // Maps the Persian digits ۰–۹ and the Arabic-Indic digits ٠–٩ to ASCII '0'–'9' by
            // offset from the zero of each range. Any other character is returned unchanged.
            if (ch >= '۰' && ch <= '۹') return (char)('0' + (ch - '۰'));
            if (ch >= '٠' && ch <= '٩') return (char)('0' + (ch - '٠'));
            return ch;
        }

        private TextBox ActiveEditorTextBox()
        {
            // Returns the underlying WinForms TextBox of a spin editor or a text editor. Any other
            // editor type, or no active editor, gives null.
            BaseGridEditor ed = grdFactor.ActiveEditor as BaseGridEditor;
            if (ed == null) return null;
            GridSpinEditorElement spin = ed.EditorElement as GridSpinEditorElement;
            if (spin != null) return spin.TextBoxControl;
            RadTextBoxEditorElement txt = ed.EditorElement as RadTextBoxEditorElement;
            if (txt != null) return txt.TextBoxItem.TextBoxControl;
            return null;
        }

        private int EditorDecimalPlaces()
        {
            BaseGridEditor ed = grdFactor.ActiveEditor as BaseGridEditor;
            GridSpinEditorElement spin = ed == null ? null : ed.EditorElement as GridSpinEditorElement;
            // Falls back to 4 decimal places when the active editor is not a spin editor. A value
            // above zero is what allows a decimal separator in NumberEditor_TextChanged.
            return spin == null ? 4 : spin.DecimalPlaces;
        }

        private void grdFactor_InlineEditorInitialized(object sender, GridViewCellEventArgs e)
        {
            BaseGridEditor ed = grdFactor.ActiveEditor as BaseGridEditor;
            if (ed == null) return;
            GridSpinEditorElement spin = ed.EditorElement as GridSpinEditorElement;
            if (spin != null)
            {
                // Arrow keys, the mouse wheel and the up/down buttons are turned off on spin
                // editors, so that only typed input changes the number.
                spin.ThousandsSeparator = true;
                spin.ShowUpDownButtons = false;
                spin.InterceptArrowKeys = false;
                spin.EnableMouseWheel = false;
                clsNumberDisplay.ApplyEditorDecimals(grdFactor, spin, e.Column as GridViewDecimalColumn);
                TextBox box = spin.TextBoxControl;
                // The editor's TextBox is reused between edits. The Tag marker makes sure the
                // formatting handler is attached only once per box.
                if (!"thousands".Equals(box.Tag))
                {
                    box.Tag = "thousands";
                    box.TextChanged += NumberEditor_TextChanged;
                }
                // Formats the initial cell text right away so the grouping shows before any key is
                // pressed.
                NumberEditor_TextChanged(box, EventArgs.Empty);
            }
            // Excel-like editing: select the current text unless a typed key started the edit.
            if (!bolTypeToEdit)
            {
                // During a type-to-edit start, TryTypeToEdit replaces the text itself, so
                // selecting all here would be pointless.
                TextBox box = ActiveEditorTextBox();
                if (box != null) box.SelectAll();
            }
        }

        /// <summary>
        /// قالب‌گذاری مستقیم متن سلول با علامت هزارگان زبان جاری. عدد ذخیره شده
        /// عوض نمی‌شود؛ فقط نمایش ویرایش ارقام را گروه‌بندی می‌کند.
        /// </summary>
        private void NumberEditor_TextChanged(object sender, EventArgs e)
        {
            // Writing box.Text below raises TextChanged again. This flag makes that nested call
            // return at once.
            if (bolFormattingNumber) return;
            TextBox box = (TextBox)sender;
            NumberFormatInfo nf = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = nf.NumberDecimalSeparator;
            string groupSeparator = nf.NumberGroupSeparator;
            string oldText = box.Text;
            // The caret is clamped to the text length so it can be mapped into the rebuilt string.
            int oldCaret = Math.Min(box.SelectionStart, oldText.Length);
            bool allowDecimal = EditorDecimalPlaces() > 0;
            StringBuilder number = new StringBuilder();
            int caretBefore = -1;
            bool usedDecimal = false;
            bool ignoreDecimalNoise = false;
            // Rebuilds the text from digits, one leading minus and at most one decimal separator,
            // and drops everything else, including old group separators. caretBefore records how
            // many kept characters came before the caret.
            for (int i = 0; i < oldText.Length; i++)
            {
                if (i == oldCaret) caretBefore = number.Length;
                char ch = LatinDigit(oldText[i]);
                if (ch >= '0' && ch <= '9')
                {
                    if (!ignoreDecimalNoise) number.Append(ch);
                    continue;
                }
                // A minus is kept only as the first kept character. A minus typed anywhere later
                // is dropped.
                if (ch == '-' && number.Length == 0)
                {
                    number.Append(ch);
                    continue;
                }
                // ".", "/", the Arabic decimal separator or the culture's decimal
                // separator start the fraction once; when the editor allows no
                // decimals, everything after it is ignored.
                if (!usedDecimal && !ignoreDecimalNoise
                    && (ch == '.' || ch == '/' || ch == '٫' || decimalSeparator.IndexOf(ch) >= 0))
                {
                    // When the culture uses this character as its group separator, it is treated
                    // as grouping and skipped rather than starting a fraction.
                    if (groupSeparator.IndexOf(ch) >= 0) continue;
                    if (allowDecimal)
                    {
                        number.Append(decimalSeparator);
                        usedDecimal = true;
                    }
                    else ignoreDecimalNoise = true;
                    continue;
                }
            }
            // A caret at the end of the text was never reached inside the loop, so it goes after
            // the last kept character.
            if (caretBefore < 0) caretBefore = number.Length;

            string raw = number.ToString();
            int decimalIndex = usedDecimal ? raw.IndexOf(decimalSeparator, StringComparison.Ordinal) : -1;
            string whole = decimalIndex >= 0 ? raw.Substring(0, decimalIndex) : raw;
            string decimals = decimalIndex >= 0 ? raw.Substring(decimalIndex) : string.Empty;

            string sign = whole.StartsWith("-") ? "-" : string.Empty;
            string digits = whole.Substring(sign.Length);
            StringBuilder grouped = new StringBuilder(sign);
            // Inserts a separator before each digit whose remaining count is a multiple of 3. For
            // example, "1234567" becomes "1,234,567" with a comma separator, and the fraction is
            // appended ungrouped.
            for (int i = 0; i < digits.Length; i++)
            {
                if (i > 0 && (digits.Length - i) % 3 == 0) grouped.Append(groupSeparator);
                grouped.Append(digits[i]);
            }
            string formatted = grouped.ToString() + decimals;
            // Leaving text that is already formatted alone avoids moving the caret without need.
            if (formatted == oldText) return;

            // Places the new caret after the same number of kept characters, skipping separators.
            // Typing the fifth digit of "1234" with the caret at the end gives "12,345" with the
            // caret at index 6.
            int newCaret = 0, seen = 0;
            for (int i = 0; i < formatted.Length && seen < caretBefore; i++)
            {
                if (groupSeparator.IndexOf(formatted[i]) >= 0) continue;
                seen++;
                newCaret = i + 1;
            }
            // The flag is cleared in finally, so a failing assignment can't leave formatting
            // switched off.
            bolFormattingNumber = true;
            try
            {
                box.Text = formatted;
                box.SelectionStart = newCaret;
                box.SelectionLength = 0;
            }
            finally { bolFormattingNumber = false; }
        }

        /// <summary>
        /// با کلیدهای ارقام روی سلول عددی انتخاب‌شده، سلول مستقیماً وارد
        /// حالت ویرایش می‌شود و رقم اول جای متن قبلی را می‌گیرد (الگوی اکسل).
        /// </summary>
        private bool TryTypeToEdit(Keys keyData)
        {
            // Only runs when the grid is ready, writable and not already editing. Keys with Shift,
            // Ctrl or Alt are left to other handling.
            if (!bolInlineReady || grdFactor.ReadOnly || grdFactor.IsInEditMode) return false;
            if ((keyData & (Keys.Shift | Keys.Control | Keys.Alt)) != 0) return false;
            Keys k = keyData & Keys.KeyCode;
            char ch;
            // Accepts the top-row digits, the numpad digits and the two minus keys, and turns each
            // into its character. Any other key returns false.
            if (k >= Keys.D0 && k <= Keys.D9) ch = (char)('0' + (k - Keys.D0));
            else if (k >= Keys.NumPad0 && k <= Keys.NumPad9) ch = (char)('0' + (k - Keys.NumPad0));
            else if (k == Keys.Subtract || k == Keys.OemMinus) ch = '-';
            else return false;

            GridViewRowInfo row = grdFactor.CurrentRow;
            GridViewColumn col = grdFactor.CurrentColumn;
            // Only data rows and writable columns listed as numeric qualify.
            if (row == null || col == null || !(row is GridViewDataRowInfo) || col.ReadOnly || !IsNumericCol(col.Name)) return false;

            // This flag tells grdFactor_InlineEditorInitialized not to select all. It is reset in
            // finally even if BeginEdit throws.
            bolTypeToEdit = true;
            try { grdFactor.BeginEdit(); }
            finally { bolTypeToEdit = false; }

            TextBox box = grdFactor.IsInEditMode ? ActiveEditorTextBox() : null;
            if (box == null) return false;
            box.Focus();
            // The typed character replaces the old value, like starting to type in a spreadsheet
            // cell, and the caret goes after it. Setting Text also runs the formatting handler.
            box.Text = ch.ToString();
            box.SelectionStart = box.Text.Length;
            box.SelectionLength = 0;
            return true;
        }


        private void grdFactor_InlineCellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Double-clicks on read-only columns, non-data rows or a read-only grid are ignored.
            if (!bolInlineReady || grdFactor.ReadOnly || e.Row == null || e.Column == null ||
                !(e.Row is GridViewDataRowInfo) || e.Column.ReadOnly) return;
            // A cell that opens the discount dialog consumes the double-click, and the other cells
            // just move focus there.
            if (TryOpenDiscountFromCell(e.Row, e.Column.Name)) return;
            GotoCell(e.Row, e.Column.Name);
        }

        /// <summary>
        /// پیش از ترک ردیفی که تعدادش صفر است، تغییر ردیف لغو می‌شود و با
        /// یک دیالوگ RTL برای حذف آن ردیف پرسیده می‌شود.
        /// </summary>
        private void grdFactor_InlineCurrentRowChanging(object sender, CurrentRowChangingEventArgs e)
        {
            // bolRowGuard is set while CommitEntryRow runs btnAdd_Click, so rows added or moved by
            // that call are not checked here. Row changes while the grid lacks focus or while a
            // draft is being restored are not checked either.
            if (bolRowGuard || !bolInlineReady || grdFactor.ReadOnly
                || !grdFactor.ContainsFocus || clsDraftSnapshot.RestoringGrid) return;
            GridViewRowInfo old = grdFactor.CurrentRow;
            if (old == null || !(old is GridViewDataRowInfo) || old.ViewTemplate == null) return;
            bool entry = IsEntryRow(old);
            if (entry) return;
            // The entry row is never blocked, and neither is a body row whose base quantity is
            // above zero.
            if (ToDec(old.Cells[cQty].Value) > 0) return;
            // The move is cancelled, and the question is posted with BeginInvoke so the dialog
            // opens after this event has finished instead of inside it.
            e.Cancel = true;
            // آیتم بی‌تعداد: همون دیالوگ قبلی
            BeginInvoke(new Action(() => AskZeroRow(old)));
        }

        /// <summary>آیا کالای این ردیف همین سریال را دارد؟</summary>
        private bool IsSameProduct(GridViewRowInfo row, string text, bool entry)
        {
            // Entry rows compare against the selector's current product. Body rows reload their
            // product by id on every call, without using productCache.
            if (entry)
            {
                TblProduct cur = ucProductSelect1.TblProductInstance;
                return cur != null && SerialOf(cur) == text;
            }
            object o = row.Cells["clmProductid"].Value;
            if (o == null) return false;
            long id = Convert.ToInt64(o);
            TblProduct p = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                            .Where(x => x.ProductID == id).FirstOrDefault();
            return p != null && SerialOf(p) == text;
        }

        private static string SerialOf(TblProduct p)
        {
            // A null serial becomes empty and surrounding spaces are trimmed, so the comparisons
            // against the trimmed cell text line up.
            return (p.ProductSerial ?? string.Empty).Trim();
        }

        /// <summary>
        /// باز کردن فرم جستجوی کالا از ستون مدل. اگر کالایی انتخاب نشد
        /// فوکوس به ستون مدل برمی‌گردد.
        /// </summary>
        private void PickProduct(GridViewRowInfo row, bool entry)
        {
            // Pending edits are committed before the search form opens, so a typed value isn't
            // lost.
            if (grdFactor.IsInEditMode) grdFactor.EndEdit();
            if (entry) ResetHiddenEntry();                        // بدون کش قبلی
            // A product picked in the search list is applied to the row. A cancelled search
            // returns focus to the model column.
            if (ucProductSelect1.ShowSearchList())
            {
                ApplyResolvedProduct(row, entry);
                return;
            }
            GotoCell(row, cModel);
        }

        private void ResolveModel(GridViewRowInfo row, string text, bool entry)
        {
            if (entry) ResetHiddenEntry();                        // بدون کش قبلی
            // The typed code goes through the selector's own serial box, so resolution follows the
            // same path as typing there.
            ucProductSelect1.txtProductSerial.Text = text;
            if (ucProductSelect1.ResolveProduct())
            {
                ApplyResolvedProduct(row, entry);
            }
            else
            {
                // When the code doesn't resolve, the name and unit shown earlier are cleared so
                // they can't describe a different product.
                row.Cells[cName].Value = null;   // ردیف بعد از عوض شدن پاک
                row.Cells["clmUnit1Name"].Value = null;  // «واحد شمارش» را هم پاک کن
                GotoCell(row, cModel);
            }
        }

        /// <summary>بعد از مشخص شدن محصول (از کد، فرم جستجو، یا Enter تأیید).</summary>
        private void ApplyResolvedProduct(GridViewRowInfo row, bool entry)
        {
            TblProduct prod = ucProductSelect1.TblProductInstance;
            // Nothing is changed when no product was resolved.
            if (prod == null) return;
            row.Cells[cModel].Value = prod.ProductSerial;
            row.Cells[cName].Value = prod.ProductName;
            row.Cells["clmUnit1Name"].Value = prod.TblUnit != null ? prod.TblUnit.UnitName : "";
            if (entry) FillCustomCells(row, prod.ProductID);

            // «ثبت سریع فروش» فقط در فاکتورهای فروش: اگر همین محصول قبلاً در فاکتور
            // هست، تعداد به همان ردیف اضافه می‌شود، بی‌پیام.
            if (entry && clsOption.EnabledRapidSales &&
                (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.SalesInvoice ||
                 _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.OrderSalesInvoice))
            {
                GridViewRowInfo existing = FindRapidSaleMergeRow(prod);
                if (existing != null && existing != row)
                {
                    // The merged quantity is the serial's item count, or 1 when the code carries
                    // no count. The price and secondary quantities are blanked so the merge uses
                    // only the quantity.
                    decimal factor = ucProductSelect1.ProductCountInSerial > 0 ? ucProductSelect1.ProductCountInSerial : 1;
                    txtQuantity.Text = factor.ToString(CultureInfo.InvariantCulture);
                    txtQuantity2.Text = txtQuantity3.Text = txtUnitPrice.Text = string.Empty;
                    MergeIntoExistingRow(existing);
                    ClearEntryRow(row);         // ردیف ورود خودکار پاک می‌شود
                    ClaculateTotalAmount();
                    return;
                }
            }

            // On a body row the product id is stored directly, then the quantity and amounts are
            // prepared and focus moves to quantity, unless AfterKindResolved handles the row
            // first.
            if (!entry)
            {
                row.Cells["clmProductid"].Value = prod.ProductID;
                PrepareFixedQuantity(row);
                RecalcRow(row, "");
                if (AfterKindResolved(row, false)) return;
                GotoCell(row, cQty);
                return;
            }

            int before = grdFactor.Rows.Count;
            bolLastAddMerged = false;
            // Adding from the selector may append a row, merge into an existing one, or do
            // neither. Any exception it throws is swallowed, and the row count and
            // bolLastAddMerged are checked afterwards to see which happened.
            try { ucProductSelect1_Leave(ucProductSelect1, EventArgs.Empty); } catch { }
            if (bolLastAddMerged)
            {
                bolLastAddMerged = false;
                AfterRowAdded();
                return;
            }
            if (grdFactor.Rows.Count > before)
            {
                AfterRowAdded();
                return;
            }
            // Nothing was added, so the product stays on the entry row, with the serial's item
            // count as its quantity when there is one.
            if (ucProductSelect1.ProductCountInSerial > 0)
                row.Cells[cQty].Value = ucProductSelect1.ProductCountInSerial;
            PrepareFixedQuantity(row);
            // Keep a unit price already present in the entry fields (e.g. from a
            // scanned code) instead of falling back to the product's base price.
            decimal scannedPrice = ToDec(txtUnitPrice.Text);
            if (scannedPrice > 0)
            {
                row.Cells[cPrice].Value = scannedPrice;
                row.Cells[cTotal].Value = ToDec(row.Cells[cQty].Value) * scannedPrice;
            }
            if (AfterKindResolved(row, true)) return;
            GotoCell(row, cQty);
        }

        private static decimal ToDec(object v)
        {
            // Decimals pass through unchanged. Anything else is read as text with ',' and the
            // Arabic comma '،' removed, so "1,250" parses as 1250.
            if (v == null) return 0;
            if (v is decimal) return (decimal)v;
            string s = v.ToString().Replace(",", "").Replace("،", "").Trim();
            decimal d;
            // Tries the current culture first and then the invariant culture. Text that parses in
            // neither gives 0, as null does, so callers treat bad input as zero.
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return d;
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
            return 0;
        }

        /// <summary>متن ساده عدد (حداکثر 2 رقم اعشار) برای ورودی.</summary>
        private static string Txt(decimal d)
        {
            // Format "0.##" keeps at most two decimals and rounds the rest, so 1.256 gives 1.26
            // and 3 gives "3".
            return d.ToString("0.##", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>بعد از ثبت یک ردیف از ورودی: ردیف ورود را آماده و فوکوس کن.</summary>
        private void AfterRowAdded()
        {
            EnsureEntryRow();
            ClaculateTotalAmount();
            FocusEntry();
        }

        /// <summary>
        /// ثبت ردیف ورود: اگر سریال ورودی همان کالای انتخاب‌شده است، مقادیر ردیف
        /// با btnAdd به بدنه فاکتور ثبت می‌شوند؛ در غیر این صورت فقط کالا شناسایی می‌شود.
        /// </summary>
        private void CommitEntryRow(GridViewRowInfo row)
        {
            // Commits without a target column, so focus returns to the entry row after the add.
            CommitEntryRow(row, null);
        }

        private void CommitEntryRow(GridViewRowInfo row, string nextCol)
        {
            if (grdFactor.IsInEditMode) grdFactor.EndEdit();
            string text = Convert.ToString(row.Cells[cModel].Value).Trim();
            TblProduct cur = ucProductSelect1.TblProductInstance;
            // A lone list shortcut opens the product search; it is never committed.
            if (ucProductSelect.IsListShortcut(text))
            {
                row.Cells[cModel].Value = null;
                PickProduct(row, true);
                return;
            }
            // An empty code only commits when a product with an empty serial is selected. In every
            // other case focus returns to the model column.
            if (text.Length == 0 && (cur == null || SerialOf(cur).Length > 0))
            { GotoCell(row, cModel); return; }

            // A code that differs from the selected product's serial only resolves the product,
            // and the row is not added yet.
            if (cur == null || SerialOf(cur) != text)
            { ResolveModel(row, text, true); return; }      // فقط کدگذاری (بدون ثبت خودکار)

            decimal qty = ToDec(row.Cells[cQty].Value);
            if (qty <= 0)
            {
                AppMessageBox.Show("تعداد وارد نشده است", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
                GotoCell(row, cQty); return;
            }

            decimal price = ToDec(row.Cells[cPrice].Value);
            // اگر انبار انتخاب نشده بود، اولین انبار موجود به‌صورت پیش‌فرض گرفته می‌شود.
            if (ucRepositorySelect1.TblRepositoryInstance == null)
            {
                TblRepository firstRepo = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault();
                if (firstRepo != null)
                {
                    ucRepositorySelect1.TblRepositoryInstance = firstRepo;
                    ucRepositorySelect1.txtRepositoryCod.Text = firstRepo.RepositoryCod.ToString();
                    ucRepositorySelect1.txtRepositoryName.Text = firstRepo.RepositoryName;
                }
            }
            if (clsOption.SelectSalesManInSales == 2 && cmbSelectSalesManInRow.SelectedValue != null)
                cmbSalesMan.SelectedValue = cmbSelectSalesManInRow.SelectedValue;
            // Tax index 1 is chosen only when row tax is checked and the combo has more than one
            // item. Otherwise index 0 is used.
            cmbTax.SelectedIndex = (chkRowTax != null && chkRowTax.Checked && cmbTax.Items.Count > 1) ? 1 : 0;
            txtQuantity.Text = Txt(qty);
            // واحدهای جانبی: صفر/خالی = خالی.
            decimal q2 = ToDec(row.Cells[cQty2].Value);
            decimal q3 = ToDec(row.Cells[cQty3].Value);
            txtQuantity2.Text = q2 > 0 ? Txt(q2) : string.Empty;
            txtQuantity3.Text = q3 > 0 ? Txt(q3) : string.Empty;
            txtUnitPrice.Text = Txt(price);
            txtRowDescription.Text = Convert.ToString(row.Cells[cDesc].Value);
            // Without a stored discount amount it is derived from the percent. For example,
            // quantity 2 at 500 with 10% gives 1000 × 10 / 100 = 100.
            decimal baseAmount = qty * price;
            decimal discP = ToDec(row.Cells[cDiscP].Value);
            decimal discTotal = ToDec(row.Cells[cDiscA].Value);
            if (discTotal <= 0 && discP > 0) discTotal = baseAmount * discP / 100;
            txtRowDiscountPercent.Text = Txt(discP);
            txtRowDiscountTotal.Text = Txt(discTotal);
            txtUnitPrice_Leave(txtUnitPrice, EventArgs.Empty);     // مالیات و محاسبات جانبی (بدون دست زدن به مقدار)

            int before = grdFactor.Rows.Count;
            // btnAdd appends from its own fields, so the entry row's custom cells
            // are captured here and restored on the new row afterwards.
            var customCells = CaptureCustomCells(row);
            bolSalePriceRejected = false;
            // When committing from the price cell, the row's sale-price check is deferred.
            bool priceEntry = nextCol == cPrice;
            // The previous guard value is restored afterwards rather than cleared, so a commit
            // that starts inside another guarded call keeps that call protected.
            bool priorRow = bolRowGuard;
            bolRowGuard = true;
            bolDeferRowSalePrice = priceEntry;
            try { btnAdd_Click(btnAdd, EventArgs.Empty); }
            finally
            {
                bolRowGuard = priorRow;
                bolDeferRowSalePrice = false;
            }
            // A higher row count means btnAdd appended the row, and the new row is the last one. A
            // commit from the price cell queues it for the deferred sale-price check.
            if (grdFactor.Rows.Count > before)                      // حتماً ردیف جدید ساخته شد
            {
                var committedRow = grdFactor.Rows[grdFactor.Rows.Count - 1];
                if (priceEntry && SalePriceCheckEnabled)
                    salePricePending.Add(committedRow);
                RestoreCustomCells(committedRow, customCells);
                EnsureEntryRow();
                ClaculateTotalAmount();
                // برو به ستون خواسته‌شده در همان ردیف ثبت‌شده
                if (nextCol != null && committedRow.ViewTemplate != null && !IsEntryRow(committedRow))
                    GotoCell(committedRow, nextCol);
                else FocusEntry();
            }
            else if (bolLastAddMerged)
            {
                // تعداد به ردیف هم‌کالای موجود اضافه شد؛ ردیف جدیدی ساخته نشده است.
                bolLastAddMerged = false;
                EnsureEntryRow();
                ClaculateTotalAmount();
                FocusEntry();
            }
            else if (bolSalePriceRejected)
            {
                GotoCell(row, cPrice);
            }
            else
            {
                // ردیف ثبت نشد: اگر مشتری انتخاب شده، به تعداد برگرد
                if (ucCustomerSelect1.TblCustomerInstance != null) GotoCell(row, cQty);
            }
        }

        /// <summary>
        /// محاسبه یک ردیف. ستونی که کاربر تغییر داده مبنای محاسبه می‌شود و بقیه
        /// مبالغ ردیف از روی آن تنظیم می‌شوند؛ سپس جمع فاکتور به‌روز می‌شود.
        /// </summary>
        /// <param name="editedCol">ستونی که کاربر تغییر داده: clmRowDiscountPercent | clmRowDiscountAmount | clmTotalAmount | خالی</param>
        private void RecalcRow(GridViewRowInfo row, string editedCol)
        {
            decimal qty = ToDec(row.Cells[cQty].Value);

            // Editing the total makes the price follow it. For example, a total of 3000 over
            // quantity 4 gives 750, rounded to 4 decimals when the grid allows decimals, or to
            // whole numbers otherwise. The sign of the total is dropped first.
            if (editedCol == cTotal && qty > 0)   // جمع تغییر کرده → مبلغ واحد از روی جمع محاسبه می‌شود
            {
                row.Cells[cPrice].Value = Math.Round(Math.Abs(ToDec(row.Cells[cTotal].Value)) / qty, clsNumberDisplay.DecimalsAllowed(grdFactor) ? 4 : 0);
            }

            decimal price = ToDec(row.Cells[cPrice].Value);
            decimal amount = qty * price;                       // مبلغ کل ردیف = تعداد × مبلغ واحد

            object pid = row.Cells["clmProductid"].Value;
            if (pid != null)
            {
                long lngId = Convert.ToInt64(pid);
                TblProduct prod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(x => x.ProductID == lngId).FirstOrDefault();
                // Products of type 2 make the amount negative. Discounts are still computed on its
                // absolute value.
                if (prod != null && prod.ProductTypeID == 2) amount = -amount;   // هزینه = منفی
            }

            decimal discP = ToDec(row.Cells[cDiscP].Value);
            decimal discA = ToDec(row.Cells[cDiscA].Value);
            // The edited discount field drives the other one. For example, 10% of 3000 gives 300,
            // and 300 of 3000 gives 10%. A zero amount gives 0%.
            if (editedCol == cDiscP) discA = Math.Abs(amount) * discP / 100;
            else if (editedCol == cDiscA) discP = amount == 0 ? 0 : discA / Math.Abs(amount) * 100;

            decimal net = amount - discA;
            // Both tax percents are added and applied to the net amount. For example, a net of
            // 2700 at 9% gives 243, and the total with tax is 2943.
            decimal taxPercent = ToDec(row.Cells["clmTaxPercent"].Value) + ToDec(row.Cells["clmTaxCityPercent"].Value);
            decimal tax = net * taxPercent / 100;

            row.Cells[cDiscP].Value = discP;
            row.Cells[cDiscA].Value = discA;
            row.Cells[cTotal].Value = amount;
            row.Cells["clmTotalAmountAfterDsicount"].Value = net;
            row.Cells["clmTotalTax"].Value = tax;
            row.Cells["clmTotalAmountAnTotalTax"].Value = net + tax;

            ClaculateTotalAmount();
        }

        private void ApplyModernTheme()
        {
            // Any styling failure is swallowed so that theming can't stop the form from opening.
            try
            {
                this.BackColor = clrWindow;
                this.KeyPreview = true;
                StyleControlTree(this);
                StyleHeader();
                StyleTotals();
                AddMessengerButton();
            }
            catch (Exception) { }
        }

        private void StyleHeader()
        {
            if (lblTitr == null || lblTitr.Parent == null) return;
            lblTitr.Parent.BackColor = Color.White;
            lblTitr.BackColor = Color.Transparent;
            lblTitr.ForeColor = clrPrimary;
            lblTitr.Font = new Font("Tahoma", 16F, FontStyle.Bold);
        }

        private void StyleTotals()
        {
            foreach (TextBox t in new TextBox[] { txtTotalAmount, txtMande })
            {
                if (t == null) continue;
                t.Font = new Font("Tahoma", 12F, FontStyle.Bold);
                t.ForeColor = clrPrimary;
            }
        }

        private void StyleControlTree(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // The grid is skipped before the recursion below, so none of its children are
                // styled here either.
                if (c is RadGridView) continue;   // گرید جداگانه استایل می‌گیرد
                if (c is GroupBox)
                {
                    c.BackColor = clrCard;
                    c.ForeColor = clrPrimary;
                    c.Font = new Font("Tahoma", 10F, FontStyle.Bold);
                }
                else if (c is Button) StyleButton((Button)c);
                else if (c is Panel || c is UserControl)
                {
                    // Only panels that still have the default system color are recolored. A parent
                    // is styled before its children, so a nested panel takes the color its parent
                    // already has.
                    if (c.BackColor == SystemColors.Control) c.BackColor = parent is Form ? clrWindow : parent.BackColor;
                }
                else if (c is Label)
                {
                    c.BackColor = Color.Transparent;
                    if (c.ForeColor == SystemColors.ControlText) c.ForeColor = clrText;
                }
                else if (c is TextBoxBase || c is ComboBox || c is NumericUpDown)
                {
                    StyleInput(c);
                }
                // Recurses into containers after styling the container itself.
                if (c.HasChildren) StyleControlTree(c);
            }
        }

        /// <summary>رنگ‌های فوکوس کنترل‌های Hrr از طریق Reflection ست می‌شوند.</summary>
        private void StyleInput(Control c)
        {
            // These focus colors only take effect on controls that expose such properties. On
            // other controls SetProp does nothing.
            SetProp(c, "Back_Color_On_Focuse", clrFocus);
            SetProp(c, "Back_Color_On_Lost_Focuse", Color.White);
            if (!c.Enabled) c.BackColor = clrDisabled;
        }

        private static void SetProp(Control c, string name, object value)
        {
            PropertyInfo p = c.GetType().GetProperty(name);
            // Sets the value only when the property exists, is writable and has exactly the
            // value's type. Otherwise the call does nothing and throws nothing.
            if (p != null && p.CanWrite && p.PropertyType == value.GetType()) p.SetValue(c, value, null);
        }
        #endregion
    }
}
