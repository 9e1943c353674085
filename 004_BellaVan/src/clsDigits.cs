/*
 * Converts digits in displayed text between Persian and Latin forms, and swaps in a digit font for
 * labels, grid cells and numeric input boxes across the open forms. Install hooks
 * Application.Idle, and each idle pass hands every open form to Attach. Attach processes a control
 * once, hooks its ControlAdded so later children are reached too, and dispatches by type in
 * AttachControl. Labels are rewritten through Convert on each TextChanged, and grid cells are
 * rewritten and refonted while they are formatted. Input boxes get the largest digit font that
 * still fits their room or frame. Per-control and per-cell state lives in ConditionalWeakTables,
 * so entries never keep a disposed control alive.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>تبدیل رقم‌ها به فارسی یا لاتین و قلم رقمی برای برچسب‌ها، جدول‌ها و جعبه‌های عددی</summary>
    public static class clsDigits
    {
        /// <summary>
        /// Stays null until the first successful read, then holds either clsOption.EnglishDigits or
        /// a value assigned through the setter.
        /// </summary>
        private static bool? englishCache;

        /// <summary>فارسی یا لاتین بودن رقم‌ها</summary>
        public static bool English
        {
            get
            {
                if (!englishCache.HasValue)
                {
                    // If reading the option throws, false is returned without caching, so the next
                    // read tries the option again.
                    try { englishCache = clsOption.EnglishDigits; }
                    catch (Exception) { return false; }
                }
                return englishCache.Value;
            }
            // Assigning overrides the cached option value for every later Convert call.
            set { englishCache = value; }
        }

        /// <summary>برچسبی که رقم‌های متنش نباید تبدیل شود</summary>
        public static void KeepLatin(Control label)
        {
            // This only takes effect if called before the label is attached, because AttachControl
            // checks the table once; a label already hooked keeps converting.
            if (!latinLabels.TryGetValue(label, out var _)) latinLabels.Add(label, marker);
        }

        /// <summary>
        /// رقم‌های فارسی، عربی و لاتین متن را به رقم‌های تنظیم‌شده برمی‌گرداند؛ بقیهٔ نویسه‌ها دست‌نخورده می‌مانند
        /// </summary>
        public static string Convert(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            // Read once so the whole string converts in one direction even if the setting changes
            // midway.
            bool english = English;
            StringBuilder output = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                char converted = c;
                if (english)
                {
                    // Worked example: in English mode '۳' minus '۰' is 3, so it becomes '3';
                    // Arabic-Indic digits map the same way. In Persian mode Latin and Arabic-Indic
                    // digits become Persian, and Persian digits are left unchanged.
                    if (c >= '۰' && c <= '۹') converted = (char)('0' + (c - '۰'));
                    else if (c >= '٠' && c <= '٩') converted = (char)('0' + (c - '٠'));
                }
                else if (c >= '0' && c <= '9') converted = (char)('۰' + (c - '0'));
                else if (c >= '٠' && c <= '٩') converted = (char)('۰' + (c - '٠'));

                // The builder is created only at the first changed character, copying the
                // untouched prefix; if nothing changes, the same string instance is returned.
                if (converted != c && output == null)
                {
                    output = new StringBuilder(text.Length);
                    output.Append(text, 0, i);
                }
                if (output != null) output.Append(converted);
            }

            return output != null ? output.ToString() : text;
        }

        /// <summary>
        /// در متن عددی ویرگول با جداکنندهٔ هزارگان فارسی جایگزین می‌شود؛ متنی که عدد نیست دست‌نخورده می‌ماند
        /// </summary>
        private static string NumberCellText(string text)
        {
            // All four conditions must hold: digit font active, thin-comma option on, a comma
            // present, and the whole text matching NumberText. For example "1,250" becomes
            // "1٬250", while "a,b" is left alone.
            if (clsNumberFont.Active && clsNumberFont.ThinComma && text.IndexOf(',') >= 0 && IsNumberText(text))
                return text.Replace(',', '٬');
            return text;
        }

        public static bool IsNumberText(string text)
        {
            // Null or empty text is never a number.
            return !string.IsNullOrEmpty(text) && NumberText.IsMatch(text);
        }

        /// <summary>
        /// کنترلی را جعبهٔ عددی علامت می‌زند تا قلم رقمی بگیرد
        /// </summary>
        public static void MarkNumberBox(Control c)
        {
            // Like KeepLatin, the mark only counts for boxes attached after it is made, since
            // IsNumberBox runs once per control.
            if (!numberBoxes.TryGetValue(c, out var _)) numberBoxes.Add(c, marker);
        }

        /// <summary>با هر Idle فرم‌های باز و کنترل‌های تازه‌شان بررسی و وصل می‌شوند</summary>
        public static void Install()
        {
            // Guards against adding the idle handler twice.
            if (installed) return;
            installed = true;
            Application.Idle += Application_Idle;
        }

        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // فهرست فرم‌های باز ممکن است هنگام Attach عوض شود
                var forms = new System.Collections.Generic.List<Form>();
                foreach (Form f in Application.OpenForms) forms.Add(f);
                // A form that was already handled returns at once from Attach, so each idle pass
                // costs one lookup per form; new children arrive through ControlAdded instead.
                foreach (Form f in forms) Attach(f);
            }
            catch (Exception) { }
        }

        /// <summary>کنترلی که در کد ساخته می‌شود بی‌انتظار برای Idle همان‌دم وصل می‌شود</summary>
        public static void AttachNow(Control root)
        {
            // Before Install has run, this does nothing, and the control is picked up later by the
            // idle scan once Install is called.
            if (!installed || root == null) return;
            try { Attach(root); }
            catch (Exception) { }
        }

        private static void Attach(Control c)
        {
            // The handled table makes sure each control is processed and its ControlAdded hooked
            // only once, even when the idle scan and ControlAdded both reach it.
            if (handled.TryGetValue(c, out var _)) return;
            handled.Add(c, marker);

            // A failure while hooking one control does not stop the walk into its children.
            try { AttachControl(c); }
            catch (Exception) { }

            c.ControlAdded += (s, ev) => Attach(ev.Control);
            // Children are copied first so that controls added during the recursion do not disturb
            // the enumeration.
            var children = c.Controls.Cast<Control>().ToList();
            foreach (Control child in children) Attach(child);
        }

        private static void AttachControl(Control c)
        {
            if (c is Label || c is Telerik.WinControls.UI.RadLabel)
            {
                // برچسبی که با KeepLatin علامت خورده تبدیل نمی‌شود
                if (latinLabels.TryGetValue(c, out var _)) return;
                c.TextChanged += Label_TextChanged;
                // Run immediately so text set before attaching is converted too.
                Label_TextChanged(c, EventArgs.Empty);
                return;
            }

            if (c is Telerik.WinControls.UI.RadGridView grd)
            {
                grd.ViewCellFormatting += Grid_ViewCellFormatting;
                grd.CellEditorInitialized += (s, ev) => Grid_CellEditorInitialized(grd, ev);
                // سلول‌هایی که پیش از وصل شدن نمایش داده شده‌اند دوباره قالب‌بندی شوند
                try { grd.TableElement.Update(Telerik.WinControls.UI.GridUINotifyAction.StateChanged); }
                catch (Exception) { }
                return;
            }

            if (c is DataGridView dgv)
            {
                dgv.CellFormatting += Dgv_CellFormatting;
                // Forces a repaint so cells already drawn pass through the new CellFormatting
                // handler.
                dgv.Invalidate();
                return;
            }

            // Any other control is touched only if it qualifies as a number box.
            if (IsNumberBox(c)) ApplyBoxFont(c);
        }

        private static void Label_TextChanged(object sender, EventArgs e)
        {
            var label = (Control)sender;
            string converted = Convert(label.Text);
            // Assigning only on change stops the loop: the write raises TextChanged again, but
            // converting already-converted text yields the same text.
            if (converted != label.Text) label.Text = converted;
        }

        private static void Grid_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            try
            {
                var cell = e.CellElement;
                if (cell == null) return;

                // Each cell element gets one TextChanged handler, tracked in hookedCells.
                if (!hookedCells.TryGetValue(cell, out var _))
                {
                    hookedCells.Add(cell, marker);
                    cell.TextChanged += Cell_TextChanged;
                }

                FixCellText(cell);

                // The owning grid is found through the element tree; a cell outside any tree gets
                // its text fixed but no font.
                var grid = cell.ElementTree != null
                    ? cell.ElementTree.Control as Telerik.WinControls.UI.RadGridView : null;
                if (grid != null) ApplyCellFont(grid, cell);
            }
            catch (Exception) { }
        }

        private static void Cell_TextChanged(object sender, EventArgs e)
        {
            // settingCellText is true only while FixCellText writes cell.Text, so that write does
            // not re-enter this handler.
            if (settingCellText) return;
            try
            {
                var cell = (Telerik.WinControls.UI.GridCellElement)sender;
                if (cell.ElementTree == null) return;
                FixCellText(cell);

                var grid = cell.ElementTree.Control as Telerik.WinControls.UI.RadGridView;
                if (grid != null) ApplyCellFont(grid, cell);
            }
            catch (Exception) { }
        }

        private static void FixCellText(Telerik.WinControls.UI.GridCellElement cell)
        {
            string text = cell.Text;
            if (string.IsNullOrEmpty(text)) return;

            // The text is trimmed through clsNumberDisplay.TrimCellText, then digits are
            // converted, then commas are thinned; the result is compared with the raw text so
            // unchanged cells are never written.
            string converted = NumberCellText(Convert(clsNumberDisplay.TrimCellText(cell, text)));
            if (converted == text) return;

            settingCellText = true;
            try { cell.Text = converted; }
            finally { settingCellText = false; }
        }

        private static void ApplyCellFont(Telerik.WinControls.UI.RadGridView grid, Telerik.WinControls.UI.GridCellElement cell)
        {
            // applied is the digit font this code last gave the cell, or null if it never set one.
            cellFonts.TryGetValue(cell, out var applied);
            var font = cell.Font;

            if (clsNumberFont.Active && !(cell is Telerik.WinControls.UI.GridHeaderCellElement) && IsNumericCell(cell))
            {
                // عدد در یک خط بماند
                if (cell.TextWrap) cell.TextWrap = false;
                // If the cell still carries the font set earlier, no new font is built.
                if (applied != null && font == applied) return;

                // قلمی که محلی روی سلول گذاشته شده پایه است؛ وگرنه قلم خود جدول
                bool local = cell.GetValueSource(Telerik.WinControls.VisualElement.FontProperty)
                    == Telerik.WinControls.ValueSource.Local;
                // When there is no local font, a temporary font is built from the grid font with
                // the cell's style. It is disposed if clsNumberFont.Get returns a different font;
                // a local font belongs to the cell and is kept.
                var baseFont = local ? font : new Font(grid.Font, font.Style);
                var numbered = clsNumberFont.Get(baseFont, GridNumberScale);
                if (!local && numbered != baseFont) baseFont.Dispose();

                // Remove comes before Add because ConditionalWeakTable.Add throws when the key is
                // already present.
                cellFonts.Remove(cell);
                cellFonts.Add(cell, numbered);
                cell.Font = numbered;
            }
            else if (applied != null)
            {
                // سلولی که دیگر عددی نیست به قلم و شکست خط پیش‌فرض برمی‌گردد
                cellFonts.Remove(cell);
                // The font is reset only if it is still the one set here, so a font assigned by
                // other code is kept; text wrapping is reset in either case.
                if (font == applied) cell.ResetValue(Telerik.WinControls.VisualElement.FontProperty,
                    Telerik.WinControls.ValueResetFlags.Local);
                cell.ResetValue(Telerik.WinControls.UI.LightVisualElement.TextWrapProperty,
                    Telerik.WinControls.ValueResetFlags.Local);
            }
        }

        /// <summary>سلول جمع با داشتن هر رقمی عددی است؛ سلول داده فقط وقتی تمام متنش عدد باشد</summary>
        private static bool IsNumericCell(Telerik.WinControls.UI.GridCellElement cell)
        {
            string text = cell.Text;
            if (cell is Telerik.WinControls.UI.GridSummaryCellElement)
                return !string.IsNullOrEmpty(text) && System.Text.RegularExpressions.Regex.IsMatch(text, @"[0-9۰-۹٠-٩]");
            // Header and any other element kinds are never numeric.
            if (!(cell is Telerik.WinControls.UI.GridDataCellElement)) return false;
            return IsNumberText(text);
        }

        private static void Grid_CellEditorInitialized(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            try
            {
                var grid = (Telerik.WinControls.UI.RadGridView)sender;
                var editor = grid.ActiveEditor as Telerik.WinControls.UI.BaseGridEditor;
                var element = editor != null ? editor.EditorElement as Telerik.WinControls.VisualElement : null;
                if (element == null) return;

                // An editor is numeric when its element is a spin editor or its column is a date,
                // masked or decimal column, and only while the digit font is active.
                bool numeric = clsNumberFont.Active && (element is Telerik.WinControls.UI.GridSpinEditorElement
                    || e.Column is Telerik.WinControls.UI.GridViewDateTimeColumn
                    || e.Column is Telerik.WinControls.UI.GridViewMaskBoxColumn
                    || e.Column is Telerik.WinControls.UI.GridViewDecimalColumn);

                // Otherwise, a digit font found on the editor element is cleared back to its
                // inherited value, so non-numeric columns do not edit in the digit font.
                if (numeric) element.Font = clsNumberFont.Get(grid.Font, GridNumberScale);
                else if (clsNumberFont.IsNumberFont(element.Font))
                    element.ResetValue(Telerik.WinControls.VisualElement.FontProperty,
                        Telerik.WinControls.ValueResetFlags.Local);
            }
            catch (Exception) { }
        }

        private static void Dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                var dgv = (DataGridView)sender;
                // Header cells (index -1) and null or DBNull values are skipped.
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.Value == null || e.Value == DBNull.Value) return;
                // فقط ستون‌های متنی
                if (!(dgv.Columns[e.ColumnIndex] is DataGridViewTextBoxColumn)) return;

                string formatted;
                // Non-string values are formatted the way the cell style asks, using its Format
                // and FormatProvider or else the current culture; enums and values that are not
                // IFormattable are left to the grid.
                if (e.Value is string str) formatted = str;
                else
                {
                    if (!(e.Value is IFormattable fmt) || e.Value is Enum) return;
                    string spec = e.CellStyle != null ? e.CellStyle.Format : null;
                    IFormatProvider provider = e.CellStyle != null && e.CellStyle.FormatProvider != null
                        ? e.CellStyle.FormatProvider : System.Globalization.CultureInfo.CurrentCulture;
                    formatted = fmt.ToString(string.IsNullOrEmpty(spec) ? null : spec, provider);
                    // در سلول فقط‌خواندنی نمایش عدد با clsNumberDisplay گرد می‌شود
                    if (cellReadOnly(dgv, e)) formatted = clsNumberDisplay.RoundIfNoDecimals(dgv, e.Value, formatted);
                }

                // The digit font is applied to editable and read-only cells alike; only the text
                // rewrite below is limited to read-only cells.
                if (IsNumberText(formatted) && clsNumberFont.Active && e.CellStyle != null)
                    e.CellStyle.Font = clsNumberFont.Get(e.CellStyle.Font ?? dgv.Font, GridNumberScale);

                // Editable cells get only the font, never rewritten text.
                if (!cellReadOnly(dgv, e)) return;

                string converted = NumberCellText(Convert(clsNumberDisplay.Trim(formatted)));
                // Non-string values are always replaced, with FormattingApplied set so the grid
                // keeps this string; string values are replaced only when they change. For
                // example, if "1,250" reaches Convert in Persian mode it becomes "۱,۲۵۰", and then
                // "۱٬۲۵۰" when thin commas are on.
                if (converted != formatted || !(e.Value is string))
                {
                    e.Value = converted;
                    e.FormattingApplied = true;
                }
            }
            catch (Exception) { }
        }

        private static bool cellReadOnly(DataGridView dgv, DataGridViewCellFormattingEventArgs e)
        {
            // A cell counts as read-only if either the whole grid or that particular cell is
            // read-only.
            return dgv.ReadOnly || dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly;
        }

        /// <summary>کنترلی که ورودی عددی یا تاریخ می‌گیرد</summary>
        private static bool IsNumberBox(Control c)
        {
            // جعبه‌ای که با MarkNumberBox علامت خورده
            if (numberBoxes.TryGetValue(c, out var _)) return true;

            if (c is ObvaVo.Windows.Forms.MaskedTextBox) return true;
            // This box type qualifies only when its input type is Int or Double.
            if (c is ObvaVo.Windows.Forms.TextBox h) return h.Input_Text_Type == ObvaVo.Windows.Enumaration.Text_Input_Type.Int || h.Input_Text_Type == ObvaVo.Windows.Enumaration.Text_Input_Type.Double;
            if (c is System.Windows.Forms.MaskedTextBox) return true;
            if (c is NumericUpDown) return true;
            if (c is Telerik.WinControls.UI.RadSpinEditor) return true;
            if (c is Telerik.WinControls.UI.RadMaskedEditBox) return true;
            if (c is Telerik.WinControls.UI.RadDateTimePicker) return true;

            return false;
        }

        private static void ApplyBoxFont(Control c)
        {
            // When the digit font is inactive, nothing is hooked, so boxes attached then are not
            // refonted if the font is activated later.
            if (!clsNumberFont.Active) return;

            SetBoxFont(c);
            // اگر قلم بعداً عوض شد دوباره قلم رقمی گذاشته می‌شود
            c.FontChanged += (s, e) =>
            {
                // Only a change to a font that is not a digit font triggers a refit.
                if (clsNumberFont.Active && !clsNumberFont.IsNumberFont(c.Font)) SetBoxFont(c);
            };
        }

        private static void SetBoxFont(Control c)
        {
            var font = c.Font;
            // A box that already has a digit font is left as it is.
            if (clsNumberFont.IsNumberFont(font)) return;

            // The frame and bounds are captured before any font change, so every size tried is
            // measured against the same original room.
            bool framed = FieldStyler.IsDecorated(c);
            var frame = FieldStyler.FrameOf(c);
            var rect = c.Bounds;

            // small is the digit font matching the current height; it is the fallback when no
            // larger size fits.
            var small = clsNumberFont.SameHeight(font);
            if (c.Dock == DockStyle.None && c.Parent != null)
            {
                // تا جا هست قلم بزرگ‌تر امتحان می‌شود
                for (float size = font.SizeInPoints * BoxNumberScale; size > small.SizeInPoints; size -= 0.5f)
                {
                    c.Font = clsNumberFont.Sized(size, font.Style);
                    if (framed ? c.Height <= frame.Height - 4 : c.Height <= rect.Height || HasRoom(c, rect))
                    {
                        Recenter(c, framed, frame);
                        return;
                    }
                }
            }

            // Reached when the box is docked, has no parent, or no larger size fit.
            if (small != c.Font) c.Font = small;
            Recenter(c, framed, frame);
        }

        /// <summary>قاب تزئینی جعبه پس از عوض شدن قلم دوباره اندازه و جا داده می‌شود</summary>
        private static void Recenter(Control c, bool framed, System.Drawing.Rectangle frame)
        {
            // Unframed boxes need no frame adjustment.
            if (!framed) return;
            FieldStyler.FitFrameHeight(c, frame.Height);
            FieldStyler.SetFrame(c, frame);
        }

        /// <summary>
        /// جعبهٔ بزرگ‌شده از پایین پدر بیرون نمی‌زند و روی کنترلی که پیش‌تر رویش نبود نمی‌افتد
        /// </summary>
        private static bool HasRoom(Control c, System.Drawing.Rectangle before)
        {
            var after = c.Bounds;
            // The grown box fails if its bottom passes the parent's client area.
            if (after.Bottom > c.Parent.ClientSize.Height) return false;
            foreach (Control sibling in c.Parent.Controls)
            {
                if (sibling == c) continue;
                // Siblings that already overlapped the old bounds are tolerated; only a new
                // overlap fails.
                if (sibling.Bounds.IntersectsWith(after) && !sibling.Bounds.IntersectsWith(before)) return false;
            }
            return true;
        }

        /// <summary>
        /// Weak tables let entries disappear with their control; marker is the shared dummy value
        /// stored in the tables used as sets.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Control, object> handled = new System.Runtime.CompilerServices.ConditionalWeakTable<Control, object>();
        private static readonly object marker = new object();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Control, object> numberBoxes = new System.Runtime.CompilerServices.ConditionalWeakTable<Control, object>();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Telerik.WinControls.UI.GridCellElement, object> hookedCells = new System.Runtime.CompilerServices.ConditionalWeakTable<Telerik.WinControls.UI.GridCellElement, object>();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Telerik.WinControls.UI.GridCellElement, Font> cellFonts = new System.Runtime.CompilerServices.ConditionalWeakTable<Telerik.WinControls.UI.GridCellElement, Font>();
        // متن عددی: رقم با جداکننده‌ها، علامت‌ها، درصد، ممیز، کسر و ساعت
        private static readonly Regex NumberText =
            new Regex(@"^[\s\-+()%٪]*[0-9۰-۹٠-٩][0-9۰-۹٠-٩,٬،/٫.:\s\-+()%٪]*$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// installed is set by Install and checked by AttachNow; settingCellText is true only
        /// during FixCellText's write.
        /// </summary>
        private static bool installed, settingCellText;
        /// <summary>
        /// GridNumberScale is passed to clsNumberFont.Get for every grid digit font; BoxNumberScale
        /// sets the first size SetBoxFont tries, relative to the box's current font.
        /// </summary>
        private const float GridNumberScale = 1.1f, BoxNumberScale = 1.15f;
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Control, object> latinLabels =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Control, object>();
    }
}
