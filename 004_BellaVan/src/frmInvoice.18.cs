using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// ولیدیشن برای فیلدهای سطح فاکتور و «به ازای هر کالا» در زمان ثبت فاکتور.
        /// فیلدهای سطح فاکتور در پنل جزئیات پر می‌شوند و اگر خالی لازمه، می‌پرسیم پر کنه.
        /// فیلدهای به ازای هر کالا در ستون خودشون پر می‌شوند و برای هر ردیفِ کالا باید به تعداد
        /// آن کالا مقدار داشته باشند.
        /// </summary>
        private bool ValidateInvoiceCustomFields()
        {
            System.Collections.Generic.List<BellaVan.ProductCustomField> perUnit;

            // فیلدهای سطح فاکتور که در سند فعال‌ان
            foreach (var f in invoiceLevelFields.Where(f => f.Required && f.InvoiceEditable))
            {
                if (InvoiceLevelValue(f).Length <= 0)
                {
                    AppMessageBox.Show("«" + f.Caption + "» را وارد کنید.", f.Caption,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Control inp;
                    if (invoiceLevelInputs.TryGetValue(f.FieldID, out inp))
                    {
                        // اگر اینپوت داخل پنل جزئیاتِ جمع‌شده باشد، فوکوس نمی‌گیرد و دیده نمی‌شود.
                        // در این صورت پنل را باز می‌کنیم تا کاربر مقدار خالی را ببیند و پر کند.
                        if (!inp.CanFocus && pnlMore != null && inp.Parent == pnlMore && !pnlMore.Visible)
                            ToggleDetails();
                        // Check CanFocus again, because opening the panel may still leave the
                        // input unable to take focus.
                        if (inp.CanFocus) inp.Focus();
                    }
                    // Validation stops at the first empty field, so only one message is shown per
                    // save attempt.
                    return false;
                }
            }

            perUnit = invoiceCustomFields.Where(f => f.IsPerUnitField && f.Required).ToList();
            if (perUnit.Count == 0) return true;
            // هر ردیف کالاِ فاکتور باید برای هر فیلدِ به ازای هر کالاِ الزامی به تعدادِ کالا مقدار داشته باشد
            foreach (GridViewRowInfo row in grdFactor.Rows)
            {
                // Only data rows with a chosen product are checked; other rows and rows without a
                // product never block saving.
                if (!(row is GridViewDataRowInfo) || row.Cells["clmProductid"].Value == null) continue;
                foreach (var f in perUnit)
                {
                    string col = CustomColumnName(f);
                    // A required field with no column in the grid is skipped, so it cannot block
                    // saving.
                    if (!grdFactor.Columns.Contains(col)) continue;
                    int need = PerUnitCount(row, f);
                    int have = clsProductCustomization.FilledCount(Convert.ToString(row.Cells[col].Value));
                    // Only too few values fail; more values than the quantity still pass.
                    if (have < need)
                    {
                        AppMessageBox.Show(clsDigits.Convert(
                            string.Format("ردیف {0} ({1}): برای «{2}» به تعداد کالا {3} مقدار لازم است و {4} مقدار وارد شده.",
                                row.Index + 1, row.Cells[cName].Value, f.Caption, need, have)),
                            f.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // Any error while moving the selection is ignored, so the warning still
                        // ends in a false result.
                        try { grdFactor.CurrentRow = row; grdFactor.CurrentColumn = grdFactor.Columns[col]; } catch (Exception) { }
                        return false;
                    }
                }
            }
            return true;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
