/*
 * An application-wide message filter that rewrites typed characters in numeric inputs. '+' inserts
 * three zeros, '.' or '٫' inserts two, and '/' acts as the decimal separator or is swallowed.
 * PreFilterMessage checks the focused control in a fixed order: boxes registered through
 * MarkNumeric first, then a plain DataGridView that is not yet editing, then the '/' rules, and
 * finally the zero insertion for RadGridView and text boxes. Returning true consumes the
 * character; false lets the control receive it unchanged. Install must run once before any of this
 * takes effect.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan
{
    public class clsNumericKeyShortcut : IMessageFilter
    {
        /// <summary>
        /// Keeps Install from registering a second filter, which would make each keystroke be
        /// handled twice.
        /// </summary>
        private static bool bolInstalled = false;
        private const int WM_CHAR = 0x0102;

        // ارسال مستقیم کاراکتر به کادر با پیغام WM_CHAR
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        // کادرهایی که فرم‌ها عددی علامت زده‌اند، همراه با مجاز بودن اعشار
        private static readonly ConditionalWeakTable<Control, object> marked =
            new ConditionalWeakTable<Control, object>();

        /// <summary>
        /// کادر را عددی علامت می‌زند؛ مقدار نشان می دهد اعشار در آن مجاز است.
        /// </summary>
        public static void MarkNumeric(Control box, bool allowDecimal)
        {
            // Add on a ConditionalWeakTable throws for a key that already exists, so the old entry
            // is removed first and re-marking a box simply replaces its decimal flag.
            if (box == null) return;
            marked.Remove(box);
            marked.Add(box, allowDecimal);
        }

        /// <summary>
        /// Unboxes the bool that MarkNumeric stored; allowDecimal stays false for unmarked or null
        /// controls.
        /// </summary>
        private static bool TryMarked(Control c, out bool allowDecimal)
        {
            allowDecimal = false;
            object flag;
            if (c == null || !marked.TryGetValue(c, out flag)) return false;
            allowDecimal = (bool)flag;
            return true;
        }

        public static void Install()
        {
            if (bolInstalled) return;
            Application.AddMessageFilter(new clsNumericKeyShortcut());
            bolInstalled = true;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_CHAR) return false;

            // For WM_CHAR, wParam carries the character code.
            char ch = (char)m.WParam.ToInt64();
            // + سه صفر، . و ٫ دو صفر و / جداکنندهٔ اعشار
            if (ch != '+' && ch != '.' && ch != '٫' && ch != '/') return false;

            // با Ctrl یا Alt کلید دست‌نخورده می‌ماند
            if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Alt) return false;

            try
            {
                // m.HWnd is the window that received the character; a handle that is not a
                // WinForms control yields null and the key passes through.
                Control focused = Control.FromHandle(m.HWnd);
                if (focused == null) return false;

                // کادرهایی که فرم‌ها عددی علامت زده‌اند
                bool markedNumeric;
                TextBoxBase target = focused as TextBoxBase;
                // A box registered through MarkNumeric is handled here even if the type-based
                // checks further down would not call it numeric.
                if (target != null && TryMarked(target, out markedNumeric))
                {
                    if (target.ReadOnly || !target.Enabled) return false;
                    // If decimals are allowed and the text left after the selection is replaced
                    // has no separator yet, returning false lets the box type the '/' itself.
                    if (ch == '/')
                    {
                        // بدون اجازهٔ اعشار یا با اعشار موجود، کلید / خورده می‌شود
                        return !markedNumeric || HasDecimal(RemoveSelection(target));
                    }
                    // Both '.' and '٫' map to "00", so "5" followed by '+' becomes "5000" and
                    // followed by '.' becomes "500".
                    InsertAtCaret(target, ch == '+' ? "000" : "00");
                    return true;
                }

                // Focus on the DataGridView itself means no cell editor exists yet.
                DataGridView dgvIdle = focused as DataGridView;
                if (dgvIdle != null)
                {
                    // روی سلول عددی جدولی که در حال ویرایش نیست، ویرایش باز می‌شود
                    // و رشته به کادر ویرایش سلول افزوده می‌شود
                    if (dgvIdle.IsCurrentCellInEditMode || dgvIdle.ReadOnly ||
                        dgvIdle.CurrentCell == null || !IsNumericDgvColumn(dgvIdle.CurrentCell.OwningColumn)) return false;

                    // For example, '+' on a numeric cell opens the editor and appends "000"; '/'
                    // appends a literal "/".
                    string add = ch == '/' ? "/" : (ch == '+' ? "000" : "00");
                    // در سلولی که اعشار نمی‌پذیرد کلید اعشار خورده می‌شود
                    if (ch == '/' && !clsNumberDisplay.DecimalsAllowed(dgvIdle)) return true;
                    // If the grid refuses to enter edit mode, the character is passed to the grid
                    // unchanged.
                    if (!dgvIdle.BeginEdit(false)) return false;

                    // متن پس از ساخته شدن کادر ویرایش سلول به انتهای آن افزوده می‌شود
                    dgvIdle.BeginInvoke(new Action(() =>
                    {
                        // The editing control only exists and has focus after BeginEdit has been
                        // processed, so the lookup is deferred with BeginInvoke.
                        TextBoxBase cell = FindFocusedTextBox(dgvIdle);
                        if (cell != null && !cell.ReadOnly)
                        {
                            // The text goes at the end because the editor has just opened on the
                            // cell's whole value.
                            cell.SelectionStart = cell.TextLength;
                            cell.SelectedText = add;
                        }
                    }));
                    return true;
                }

                if (ch == '/')
                {
                    // در جدولی که اعشار مجاز نیست کلید اعشار روی سلول عددی خورده می‌شود
                    Telerik.WinControls.UI.RadGridView g = focused as Telerik.WinControls.UI.RadGridView;
                    if (g != null)
                    {
                        // When decimals are allowed, the edit is opened and the culture's
                        // separator is inserted. Otherwise '/' is swallowed only when the grid
                        // could edit a numeric cell, and left alone everywhere else.
                        return clsNumberDisplay.DecimalsAllowed(g) ? BeginGridEditAndInsert(g, DecimalSeparator(), true)
                            : (!g.ReadOnly && !g.IsInEditMode && IsNumericColumn(g.CurrentColumn));
                    }

                    // در کادری که عددی نیست / به خود کنترل می‌رسد
                    TextBoxBase edit = focused as TextBoxBase;
                    if (edit == null || edit.ReadOnly || !edit.Enabled || !IsNumericHost(edit)) return false;
                    // The key is swallowed when the host takes no decimals, or when the remaining
                    // text already has a separator.
                    if (!clsNumberDisplay.DecimalsAllowed(edit)) return true;
                    if (HasDecimal(RemoveSelection(edit))) return true;

                    // در اسپین‌ها جداکنندهٔ اعشار فرهنگ جاری به جای / نوشته می‌شود
                    if (IsSpinEditorHost(edit))
                    {
                        // SelectedText replaces any selection with the separator.
                        edit.SelectedText = DecimalSeparator();
                        return true;
                    }
                    // Other numeric hosts receive the '/' themselves.
                    return false;
                }

                string digitsToAdd = ch == '+' ? "000" : "00";

                Telerik.WinControls.UI.RadGridView grd = focused as Telerik.WinControls.UI.RadGridView;
                // A RadGridView that cannot start editing a numeric cell returns false, so the key
                // reaches the grid.
                if (grd != null) return BeginGridEditAndInsert(grd, digitsToAdd, false);

                TextBoxBase txt = focused as TextBoxBase;
                if (txt == null || txt.ReadOnly || !txt.Enabled || !IsNumericHost(txt)) return false;

                // در ویرایشگر ستون ماسک‌دار جدول صفرها یکی‌یکی مثل تایپ کاربر فرستاده می‌شوند
                if (IsInMaskGridEditor(txt))
                {
                    // '0' is not one of the intercepted characters, so the sent messages are not
                    // caught again by this filter.
                    TypeZeros(txt, digitsToAdd.Length);
                    return true;
                }

                InsertAtCaret(txt, digitsToAdd);
                return true;
            }
            catch (Exception)
            {
                // Any failure leaves the keystroke to the control as if the filter were absent.
                return false;
            }
        }

        /// <summary>
        /// An ObvaVo text box decides from its own input type. Any other box is judged by walking
        /// up its parents; the first spinner or grid found decides, and the walk stops at the form.
        /// </summary>
        private static bool IsNumericHost(TextBoxBase txt)
        {
            ObvaVo.Windows.Forms.TextBox bourseBox = txt as ObvaVo.Windows.Forms.TextBox;
            if (bourseBox != null)
                return bourseBox.Input_Text_Type == Text_Input_Type.Numeric
                    || bourseBox.Input_Text_Type == Text_Input_Type.Continuous_Numeric;

            for (Control parent = txt.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is NumericUpDown || parent is Telerik.WinControls.UI.RadSpinEditor) return true;
                DataGridView grid = parent as DataGridView;
                if (grid != null)
                    return grid.CurrentCell != null && !grid.CurrentCell.ReadOnly && IsNumericDgvColumn(grid.CurrentCell.OwningColumn);
                Telerik.WinControls.UI.RadGridView rg = parent as Telerik.WinControls.UI.RadGridView;
                if (rg != null) return rg.IsInEditMode && IsNumericColumn(rg.CurrentColumn);
                if (parent is Form) break;
            }
            return false;
        }

        private static bool IsNumericDgvColumn(DataGridViewColumn col)
        {
            if (col == null || col.ReadOnly || !(col is DataGridViewTextBoxColumn)) return false;
            // Nullable types are unwrapped, so an int? column counts as int.
            Type t = Nullable.GetUnderlyingType(col.ValueType) ?? col.ValueType;
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)
                || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)) return true;
            // The second call wraps a bare format such as "N0" into "{0:N0}" so that the "{0:N"
            // pattern can match it.
            return IsMoneyFormat(col.DefaultCellStyle.Format) || IsMoneyFormat("{0:" + col.DefaultCellStyle.Format + "}");
        }
        private static bool IsNumericColumn(Telerik.WinControls.UI.GridViewColumn col)
        {
            // A read-only column never receives inserted zeros.
            if (col == null || col.ReadOnly) return false;
            if (col is Telerik.WinControls.UI.GridViewDecimalColumn) return true;
            Telerik.WinControls.UI.GridViewDataColumn dataCol = col as Telerik.WinControls.UI.GridViewDataColumn;
            if (dataCol == null || dataCol is Telerik.WinControls.UI.GridViewComboBoxColumn
                || dataCol is Telerik.WinControls.UI.GridViewDateTimeColumn
                || dataCol is Telerik.WinControls.UI.GridViewCheckBoxColumn) return false;
            // Unlike the DataGridView check, unsigned integer types also count here.
            Type t = Nullable.GetUnderlyingType(dataCol.DataType) ?? dataCol.DataType;
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)
                || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort)) return true;
            Telerik.WinControls.UI.GridViewMaskBoxColumn mask = dataCol as Telerik.WinControls.UI.GridViewMaskBoxColumn;
            if (mask != null && mask.MaskType == Telerik.WinControls.UI.MaskType.Numeric) return true;
            // Columns of other types still count as numeric when their display or edit format
            // looks like a grouped or currency format.
            return IsMoneyFormat(dataCol.FormatString) || IsMoneyFormat(dataCol.DataEditFormatString);
        }
        private static bool IsMoneyFormat(string format)
        {
            if (string.IsNullOrWhiteSpace(format)) return false;
            // For example, "#,##0" and "{0:n2}" match, while "0.00" does not.
            return format.Contains("#,") || format.Contains("{0:N") || format.Contains("{0:C") || format.Contains("{0:n") || format.Contains("{0:c");
        }
        private static bool IsMaskColumn(Telerik.WinControls.UI.GridViewColumn col)
        {
            return col is Telerik.WinControls.UI.GridViewMaskBoxColumn;
        }
        private static string DecimalSeparator()
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        }
        private static bool AllowsDecimal(Telerik.WinControls.UI.GridViewColumn col)
        {
            // Decimal columns always allow a separator, mask columns never do, and other columns
            // allow one only for floating types.
            if (col is Telerik.WinControls.UI.GridViewDecimalColumn) return true;
            Telerik.WinControls.UI.GridViewDataColumn dataCol = col as Telerik.WinControls.UI.GridViewDataColumn;
            if (dataCol == null || IsMaskColumn(col)) return false;
            Type t = Nullable.GetUnderlyingType(dataCol.DataType) ?? dataCol.DataType;
            return t == typeof(decimal) || t == typeof(double) || t == typeof(float);
        }

        private static bool IsSpinEditorHost(TextBoxBase txt)
        {
            for (Control parent = txt.Parent; parent != null; parent = parent.Parent)
            {
                NumericUpDown spin = parent as NumericUpDown;
                // A NumericUpDown with DecimalPlaces of 0 reports false, so '/' is not turned into
                // a separator there.
                if (spin != null) return spin.DecimalPlaces > 0;
                if (parent is Telerik.WinControls.UI.RadSpinEditor)
                    return ((Telerik.WinControls.UI.RadSpinEditor)(object)parent).DecimalPlaces > 0;
                Telerik.WinControls.UI.RadGridView rg = parent as Telerik.WinControls.UI.RadGridView;
                if (rg != null) return rg.IsInEditMode && AllowsDecimal(rg.CurrentColumn);
                if (parent is Form) break;
            }
            return false;
        }

        // کلید روی یک سلول عادی جدول که در حال ویرایش نیست زده شده: ویرایش باز می شود
        // و رشته وقتی که کادر واقعی ویرایش ساخته شد جایگذاری می شود
        private static bool BeginGridEditAndInsert(Telerik.WinControls.UI.RadGridView grd, string text, bool decimalSeparator)
        {
            // The same preconditions as IsNumericColumn, plus an existing current row and a grid
            // that is not already editing.
            if (grd.ReadOnly || grd.IsInEditMode || grd.CurrentRow == null || !IsNumericColumn(grd.CurrentColumn)) return false;
            if (decimalSeparator && !AllowsDecimal(grd.CurrentColumn)) return false;
            if (!grd.BeginEdit()) return false;
            // The mask check is read now, before the deferred action runs.
            bool mask = IsMaskColumn(grd.CurrentColumn);
            grd.BeginInvoke(new Action(() =>
            {
                // The deferred lookup finds the editor created by BeginEdit once it has taken
                // focus.
                TextBoxBase cell = FindFocusedTextBox(grd);
                if (cell != null && !cell.ReadOnly)
                {
                    // جداکنندهٔ اعشار همان‌جا جایگذاری می‌شود
                    if (decimalSeparator) cell.SelectedText = text;
                    else if (mask) TypeZeros(cell, text.Length);
                    else InsertAtCaret(cell, text);
                }
            }));
            return true;
        }

        // کادر در حال ویرایش یک ستون ماسک‌دار جدول
        private static bool IsInMaskGridEditor(TextBoxBase txt)
        {
            for (Control parent = txt.Parent; parent != null; parent = parent.Parent)
            {
                Telerik.WinControls.UI.RadGridView grd = parent as Telerik.WinControls.UI.RadGridView;
                if (grd != null) return grd.IsInEditMode && IsMaskColumn(grd.CurrentColumn);
                if (parent is Form) break;
            }
            return false;
        }

        private static void TypeZeros(TextBoxBase txt, int count)
        {
            // Each zero is sent straight to the box's window, so the mask logic handles it like a
            // typed key.
            for (int k = 0; k < count; k++) SendMessage(txt.Handle, WM_CHAR, (IntPtr)'0', IntPtr.Zero);
        }

        private static TextBoxBase FindFocusedTextBox(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Depth-first search that returns the first focused TextBoxBase found.
                if (child is TextBoxBase && child.Focused) return (TextBoxBase)child;
                TextBoxBase found = FindFocusedTextBox(child);
                if (found != null) return found;
            }
            return null;
        }
        private static bool HasDecimal(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            string telbebex = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // A '/' always counts as a separator. The culture separator counts too unless it is
            // empty.
            return text.IndexOf('/') >= 0 || (telbebex.Length > 0 && text.Contains(telbebex));
        }

        private static string RemoveSelection(TextBoxBase txt)
        {
            // Gives the text as it would be once a typed character replaced the selection. For
            // example, "12.5" with ".5" selected gives "12".
            string text = txt.Text ?? "";
            int start = Math.Min(text.Length, txt.SelectionStart);
            int length = Math.Min(text.Length - start, txt.SelectionLength);
            return text.Remove(start, length);
        }

        private static bool IsDigit(char c)
        {
            // char.IsDigit is also true for Persian and Arabic-Indic digits, so digit counts work
            // for all three digit sets.
            return char.IsDigit(c);
        }

        // صفرها در مکان نما جایگذاری می شوند و مکان نما پیش از همان تعداد رقمی
        // می نشیند که قبلاً پس از آن بود
        private static void InsertAtCaret(TextBoxBase txt, string zeros)
        {
            string text = txt.Text ?? "";
            // Insertion happens at the end of the selection, and only the digits after that point
            // are counted.
            int pos = Math.Min(text.Length, txt.SelectionStart + txt.SelectionLength);

            // تعداد رقم های بعد از مکان نما
            int digits = 0;
            string after = text.Substring(pos);
            foreach (char c in after) if (IsDigit(c)) digits++;

            // صفرها با همان نوع رقم متن نوشته می شوند
            bool extended = text.Any(c => c >= '۰' && c <= '۹');
            // Persian digits are checked first, so mixed text gets Persian zeros.
            bool arabic = text.Any(c => c >= '٠' && c <= '٩');
            if (extended) zeros = zeros.Replace('0', '۰');
            else if (arabic) zeros = zeros.Replace('0', '٠');

            txt.SelectedText = zeros;

            string newText = txt.Text ?? "";
            int start = newText.Length;
            int seen = 0;
            // For example, "1,234" with the caret after "1" has 3 digits after it. Inserting "000"
            // gives "1000,234". Walking back past "432" puts start at 5, and the next loop skips
            // the comma, leaving the caret at 4, right after "1000".
            while (start > 0 && seen < digits) { if (IsDigit(newText[start - 1])) seen++; start--; }
            while (start > 0 && digits > 0 && !IsDigit(newText[start - 1])) start--;
            txt.SelectionStart = start;
            txt.SelectionLength = 0;
        }
    }
}
