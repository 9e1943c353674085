using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// Removes a meaningless ".۰۰" (zero after a decimal mark) from number
    /// text - displayed ("71,111.۰۰" becomes "71,111") and edited ("۷۱۱۱۱/۰۰"
    /// becomes "۷۱۱۱۱"). A nonzero fraction such as "41/2" is kept.
    ///
    /// Every control on every open form is reached this way, with no edit to
    /// any form: an idle sweep attaches to the controls of each form once, and
    /// to controls added to them later.
    ///
    /// A description such as "خرید سلف از سال 1402/10 - 1403/09" is left alone:
    /// only a trailing zero fraction meets the pattern.
    /// </summary>
    public static class clsNumberDisplay
    {
        // digits of all three scripts this project shows for a number
        private const string Digit = "0-9\u06F0-\u06F9\u0660-\u0669";

        // the text before the fraction holds no other decimal mark, so a date
        // such as "1405/03/01" never matches
        private static readonly Regex ZeroFraction = new Regex(
            "^(?<pre>[^" + Digit + "/\u066B]*?[" + Digit + "][" + Digit + ",\u066C\\s]*)" +
            "[/\u066B][0\u06F0\u0660]+(?<post>[^" + Digit + "/\u066B]*)$",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // a number with any fraction, its integer part captured on its own
        private static readonly Regex WithFraction = new Regex(
            "^(?<pre>[^" + Digit + "/\u066B]*?)(?<num>[" + Digit + "][" + Digit + ",\u066C\\s]*)" +
            "[/\u066B][" + Digit + "]+(?<post>[^" + Digit + "/\u066B]*)$",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private const string Zero = "0\u06F0\u0660";

        public static string Trim(string text)
        {
            // A match needs at least a digit, a mark and a zero, so text shorter than three
            // characters can never change; null and empty come back as given.
            if (string.IsNullOrEmpty(text) || text.Length < 3) return text;
            // Quick exit before the regex, which accepts only '/' and U+066B as a decimal mark.
            if (text.IndexOf('/') < 0 && text.IndexOf('\u066B') < 0) return text;
            Match match = ZeroFraction.Match(text);
            // Example: "1,200/00" gives "1,200", while "12/50" and "12/05" stay as they are
            // because only zeros may follow the mark.
            return match.Success ? match.Groups["pre"].Value + match.Groups["post"].Value : text;
        }

        /// <summary>
        /// Format a value with the current culture and drop its zero fraction.
        /// </summary>
        public static string Format(decimal value, string format)
        {
            // Trim changes the result only when the culture's decimal separator is one of those
            // two marks. With such a culture and "N2", 1200m becomes "1,200/00" and then "1,200".
            return Trim(value.ToString(format, CultureInfo.CurrentCulture));
        }

        public static string Format(decimal value)
        {
            // The '#' places already leave out zero decimals, and at most four decimals are shown.
            return Format(value, "#,0.####");
        }

        /// <summary>
        /// Whether the opened file keeps decimals (clsOption.UseDecimals).
        /// Read once and cached; a failed read counts as no decimals.
        /// </summary>
        private static bool? useDecimalsCache = null;
        public static bool UseDecimals
        {
            get
            {
                if (useDecimalsCache == null)
                {
                    // A failed read is not cached, so every later call tries the option again.
                    try { useDecimalsCache = clsOption.UseDecimals; }
                    catch (Exception) { return false; }
                }
                return useDecimalsCache.Value;
            }
            // A set value replaces the cached one and is not read from the option again.
            set { useDecimalsCache = value; }
        }

        /// <summary>
        /// Whether a value at this place may keep its decimals: always when the
        /// option allows them, otherwise only on a form of the CustomForms namespace.
        /// </summary>
        public static bool DecimalsAllowed(Control c)
        {
            if (UseDecimals) return true;
            Form form = c == null ? null : c.FindForm();
            // Only this exact namespace counts, not one nested under it. A control not yet on a
            // form gets no decimals.
            return form != null && form.GetType().Namespace == "BellaVan.CustomForms";
        }

        private static bool IsFloating(object value)
        {
            return value is decimal || value is double || value is float;
        }

        /// <summary>
        /// Whether a column's declared type is a decimal one, so a numeric
        /// column holding a whole amount is still told apart from a text
        /// column of the same grid.
        /// </summary>
        private static bool IsNumericType(Type t)
        {
            // A nullable column such as decimal? counts like its underlying type.
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t == typeof(decimal) || t == typeof(double) || t == typeof(float);
        }

        private static bool bolInstalled = false;

        public static void Install()
        {
            // This keeps a second Idle handler from being added. The sweep itself runs on every
            // idle, and the Seen table keeps repeat visits short.
            if (bolInstalled) return;
            bolInstalled = true;
            Application.Idle += OnIdle;
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            // Any failure is swallowed, so an idle sweep never throws into the message loop.
            try
            {
                List<Form> forms = new List<Form>();
                // The open forms are copied first, so a form opened or closed during the scan does
                // not change the collection being enumerated.
                foreach (Form form in Application.OpenForms) forms.Add(form);
                foreach (Form form in forms) Scan(form);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Attach every control in the tree once; the ControlAdded handler
        /// extends this to controls created afterwards.
        /// </summary>
        private static void Scan(Control c)
        {
            object done;
            // Seen holds its controls weakly, so it does not keep a disposed form alive. It also
            // means each control gets its handlers only once.
            if (Seen.TryGetValue(c, out done)) return;
            Seen.Add(c, null);

            // Because of the check above, this handler is attached once per control, so each child
            // added later is scanned once.
            c.ControlAdded += delegate(object s, ControlEventArgs ev) { Scan(ev.Control); };

            // A failure on one control still lets its children be scanned.
            try { Attach(c); }
            catch (Exception) { }

            foreach (Control child in c.Controls) Scan(child);
        }

        /// <summary>
        /// Hooks a control by its kind: grids get cell formatting, spin and
        /// numeric editors lose decimal places a whole value does not need,
        /// labels and number boxes get their text trimmed.
        /// </summary>
        private static void Attach(Control c)
        {
            RadGridView grid = c as RadGridView;
            if (grid != null)
            {
                grid.CellFormatting += RadGrid_CellFormatting;
                grid.CellEditorInitialized += delegate(object s, GridViewCellEventArgs ev) { RadGrid_CellEditorInitialized(grid, ev); };
                return;
            }

            RadSpinEditor spin = c as RadSpinEditor;
            if (spin != null)
            {
                // This is decided once, from the value at attach time; a later fractional value
                // does not bring the places back.
                if (spin.DecimalPlaces > 0 && !DecimalsAllowed(spin) &&
                    spin.Value == Math.Truncate(spin.Value))
                    spin.DecimalPlaces = 0;
                return;
            }

            DataGridView dgv = c as DataGridView;
            if (dgv != null)
            {
                dgv.CellFormatting += DataGrid_CellFormatting;
                return;
            }

            NumericUpDown num = c as NumericUpDown;
            if (num != null)
            {
                AttachNumeric(num);
                return;
            }

            // A label is trimmed now and again on every later text change.
            if (c is Label || c is RadLabel)
            {
                c.TextChanged += LabelText_Changed;
                SetText(c, Trim(c.Text));
                return;
            }

            // A MaskedTextBox is also a TextBoxBase, and IsNumberBox rejects it.
            TextBoxBase txt = c as TextBoxBase;
            if (txt != null && IsNumberBox(txt))
            {
                txt.TextChanged += TextBox_TextChanged;
                txt.Leave += TextBox_Leave;
                // A focused box keeps its text as typed and is trimmed on Leave instead.
                if (!txt.Focused) SetText(txt, Trim(txt.Text));
            }
        }

        /// <summary>
        /// Trims the text a grid cell is painted with.
        /// </summary>
        private static void RadGrid_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            try
            {
                GridCellElement cell = e.CellElement;
                if (cell == null) return;
                string current = ((RadItem)cell).Text;
                string text = TrimCellText(cell, current);
                // The text is assigned only when trimming changed it.
                if (text != current) ((RadItem)cell).Text = text;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Only a cell holding a floating-point value or text, or one of a decimal
        /// or numeric column, is trimmed; where decimals are not allowed a
        /// fractional value is rounded to a whole number first.
        /// </summary>
        public static string TrimCellText(GridCellElement cell, string text)
        {
            if (string.IsNullOrEmpty(text) ||
                text.IndexOf('/') < 0 && text.IndexOf('\u066B') < 0) return text;

            GridViewDataColumn column = cell.ColumnInfo as GridViewDataColumn;
            // A cell qualifies through a floating value, a decimal column, a decimal-typed column
            // or a string value. An int or date cell is returned as it came.
            if (!(IsFloating(cell.Value) ||
                  cell.ColumnInfo is GridViewDecimalColumn ||
                  column != null && IsNumericType(column.DataType)) && !(cell.Value is string))
                return text;

            // Without a host control the decimals rule cannot be checked, so the text is only
            // trimmed.
            if (cell.ElementTree != null)
                text = RoundIfNoDecimals(cell.ElementTree.Control, cell.Value, text);

            return Trim(text);
        }

        /// <summary>
        /// Where decimals are not allowed, the number in the text of a fractional
        /// value is replaced by the value rounded to a whole number, keeping the
        /// text around it and its digit grouping; a rounded zero loses its minus sign.
        /// </summary>
        public static string RoundIfNoDecimals(Control host, object value, string text)
        {
            if (string.IsNullOrEmpty(text) || !IsFloating(value) || DecimalsAllowed(host))
                return text;
            Match match = WithFraction.Match(text);
            if (!match.Success) return text;

            decimal rounded;
            // The sign is dropped here because any minus stays in the captured prefix. 2.5 rounds
            // to 3, not 2. A double outside the decimal range throws, and the text is kept.
            try { rounded = Math.Abs(Math.Round(Convert.ToDecimal(value), 0, MidpointRounding.AwayFromZero)); }
            catch (Exception) { return text; }

            string num = match.Groups["num"].Value;
            // Grouping follows the original text. For 1234.56, "1,234/56" becomes "1,235" (with
            // the current culture's separator) and "1234/56" becomes "1235".
            bool grouped = num.IndexOf(',') >= 0 || num.IndexOf('\u066C') >= 0;
            string pre = match.Groups["pre"].Value;
            // Example: -0.4 shown as "-0/4" gives "0", not "-0". Every hyphen in the prefix is
            // removed.
            if (rounded == decimal.Zero) pre = pre.Replace("-", "");
            return pre +
                   rounded.ToString(grouped ? "#,0" : "0", CultureInfo.CurrentCulture) +
                   match.Groups["post"].Value;
        }

        private static void RadGrid_CellEditorInitialized(object sender, GridViewCellEventArgs e)
        {
            try
            {
                // The handler attached in Attach passes the grid itself as sender.
                RadGridView grid = (RadGridView)sender;
                BaseGridEditor editor = grid.ActiveEditor as BaseGridEditor;
                GridSpinEditorElement spin = editor == null ? null : editor.EditorElement as GridSpinEditorElement;
                if (spin != null) ApplyEditorDecimals(grid, spin, e.Column as GridViewDecimalColumn);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The editor of a cell keeps its column's decimal places only where
        /// decimals are allowed or the value has a fraction; otherwise it shows
        /// none. Its text is then trimmed of a zero fraction.
        /// </summary>
        public static void ApplyEditorDecimals(RadGridView grid, GridSpinEditorElement spin, GridViewDecimalColumn column)
        {
            bool decimalValue = spin.Value != Math.Truncate(spin.Value);
            // A fractional value keeps its places even where decimals are not allowed. The places
            // of a decimal column win over the editor's own.
            int places = DecimalsAllowed(grid) || decimalValue ? column != null ? column.DecimalPlaces : spin.DecimalPlaces : 0;
            if (spin.DecimalPlaces != places) spin.DecimalPlaces = places;

            TextBox text = spin.TextBoxControl;
            // With no places shown there is no fraction left to trim.
            if (text == null || places <= 0) return;
            string trimmed = Trim(text.Text);
            if (trimmed != text.Text) text.Text = trimmed;
        }

        private static void DataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.Value == null) return;

                string source = e.Value as string;
                if (source == null)
                {
                    // Only floating values are formatted here; integers, dates and others keep the
                    // grid's own formatting.
                    if (!IsFloating(e.Value)) return;
                    string format = e.CellStyle == null ? null : e.CellStyle.Format;
                    IFormatProvider provider = e.CellStyle == null || e.CellStyle.FormatProvider == null
                        ? CultureInfo.CurrentCulture : e.CellStyle.FormatProvider;
                    // This rebuilds the text the grid would show, using the cell's own format and
                    // provider. For example, format "N2" gives "{0:N2}".
                    source = string.IsNullOrEmpty(format)
                        ? Convert.ToString(e.Value, provider)
                        : string.Format(provider, "{0:" + format + "}", e.Value);
                }

                string text = Trim(source);
                // When nothing changed, the value is left for the grid to format as usual.
                if (text == source) return;

                e.Value = text;
                // This tells the grid that e.Value is already the final display text.
                e.FormattingApplied = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A masked box is never touched; the project text box counts when it is
        /// numeric or read-only, any other text box when it is read-only.
        /// </summary>
        private static bool IsNumberBox(TextBoxBase txt)
        {
            // This is checked first because a MaskedTextBox also passes as a TextBoxBase.
            if (txt is MaskedTextBox) return false;

            ObvaVo.Windows.Forms.TextBox box = txt as ObvaVo.Windows.Forms.TextBox;
            if (box != null)
                return box.Input_Text_Type == Text_Input_Type.Numeric_Without_Decimal ||
                       box.Input_Text_Type == Text_Input_Type.Numeric_With_Decimal ||
                       box.ReadOnly;

            return txt.ReadOnly;
        }

        private static readonly ConditionalWeakTable<Control, object> Seen = new ConditionalWeakTable<Control, object>();
        private static readonly ConditionalWeakTable<Control, object> Busy = new ConditionalWeakTable<Control, object>();

        private static void SetText(Control c, string text)
        {
            // Equal text is not assigned, so no extra TextChanged is raised.
            if (c.Text == text) return;

            // re-entrancy guard: setting the text raises TextChanged again
            object busy;
            if (Busy.TryGetValue(c, out busy)) return;
            Busy.Add(c, null);

            // The finally clears the guard even if the set throws, so later changes are trimmed
            // again.
            try { c.Text = text; }
            finally { Busy.Remove(c); }
        }

        private static void LabelText_Changed(object sender, EventArgs e)
        {
            try
            {
                Control c = (Control)sender;
                SetText(c, Trim(c.Text));
            }
            catch (Exception) { }
        }

        private static void TextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBoxBase txt = (TextBoxBase)sender;
                // A read-only box is trimmed even while focused.
                if (txt.Focused && !txt.ReadOnly) return; // while the user is typing

                string text = Trim(txt.Text);
                if (text == txt.Text) return;

                // with a handle, the text is changed once the current message is done
                if (txt.IsHandleCreated)
                    txt.BeginInvoke(new Action(delegate { SetText(txt, Trim(txt.Text)); }));
                else
                    SetText(txt, text);
            }
            catch (Exception) { }
        }

        private static void TextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                TextBoxBase txt = (TextBoxBase)sender;
                SetText(txt, Trim(txt.Text));
            }
            catch (Exception) { }
        }

        // the decimal places each numeric editor had when it was attached
        private static readonly ConditionalWeakTable<NumericUpDown, object> MaxPlaces =
            new ConditionalWeakTable<NumericUpDown, object>();

        private static void AttachNumeric(NumericUpDown num)
        {
            // With no places there is nothing to strip, and no handlers are attached.
            if (num.DecimalPlaces == 0) return;
            // A whole value where decimals are not allowed loses its places for good and gets no
            // handlers.
            if (!DecimalsAllowed(num) && num.Value == Math.Truncate(num.Value))
            {
                num.DecimalPlaces = 0;
                return;
            }

            // This stores the original places, which come back on Enter and for fractional values.
            // Seen ensures Add runs only once per editor.
            MaxPlaces.Add(num, num.DecimalPlaces);
            num.ValueChanged += delegate { UpdatePlaces(num); };
            // On entering, all places come back so a fraction can be typed.
            num.Enter += delegate { SetPlaces(num, GetMaxPlaces(num)); };
            num.Leave += delegate { UpdatePlaces(num); };
            UpdatePlaces(num);
        }

        private static int GetMaxPlaces(NumericUpDown num)
        {
            object places;
            // An editor with no stored entry keeps its current places.
            return MaxPlaces.TryGetValue(num, out places) ? (int)places : num.DecimalPlaces;
        }

        private static void SetPlaces(NumericUpDown num, int places)
        {
            if (num.DecimalPlaces != places) num.DecimalPlaces = places;
        }

        private static void UpdatePlaces(NumericUpDown num)
        {
            try
            {
                if (num.Focused) return; // never move the editor out from under the user
                // Example with 2 stored places: 12.00 shows as "12" and 12.5 as "12.50".
                SetPlaces(num, num.Value == Math.Truncate(num.Value) ? 0 : GetMaxPlaces(num));
            }
            catch (Exception) { }
        }
    }
}
