/*
 * A modal numeric keypad dialog that edits a number as a text buffer, from either on-screen
 * buttons or the keyboard. Every key press goes through Press, which changes the buffer and then
 * calls UpdateDisplay to show it with Persian digits. Confirm parses the buffer into Value and
 * closes the dialog with OK. Ask shows the dialog modally and returns the number, or null if the
 * user cancels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>Dialog برای ورود عدد.</summary>
    public class frmNumPad : PosDialog
    {
        private readonly Label _display;
        private readonly bool _allowDecimal;
        /// <summary>
        /// Raw input in invariant format (ASCII digits, '.' as separator), capped at 12 characters
        /// by Press; empty means zero.
        /// </summary>
        private string _value = "";
        /// <summary>
        /// True while an initial value is shown untouched; the next key replaces it instead of
        /// appending to it.
        /// </summary>
        private bool _fresh;

        public frmNumPad(string title, decimal initial, bool allowDecimal)
        {
            _allowDecimal = allowDecimal;
            Text = title;
            BackColor = PosTheme.Surface;
            ClientSize = new Size(380, 560);
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;

            var header = new Label { Text = title, Dock = DockStyle.Top, Height = 56,
                Font = PosTheme.Font(14f, FontStyle.Bold), ForeColor = Color.White,
                BackColor = PosTheme.Header, TextAlign = ContentAlignment.MiddleCenter };
            MakeDraggable(header);

            _display = new Label
            {
                Dock = DockStyle.Top, Height = 70,
                Font = PosTheme.Font(24f, FontStyle.Bold), ForeColor = PosTheme.Text,
                BackColor = PosTheme.Background, TextAlign = ContentAlignment.MiddleCenter
            };

            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 5,
                Padding = new Padding(10), RightToLeft = RightToLeft.No };
            // Three equal columns and five equal rows: four rows of digit keys and a last row for
            // cancel and confirm.
            for (int i = 0; i < 3; i++) grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33f));
            for (int i = 0; i < 5; i++) grid.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));

            // The bottom-left key is "." when decimals are allowed (labelled "/", the Persian
            // decimal separator), otherwise "C" to clear.
            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3",
                allowDecimal ? "." : "C", "0", "⌫" };
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                var b = new PosButton
                {
                    Text = key == "." ? "/" : key == "⌫" ? "حذف" : Persian.Digits(key),
                    Dock = DockStyle.Fill,
                    Margin = new Padding(5),
                    Color = PosTheme.Neutral,
                    ForeColor = PosTheme.Text,
                    Font = PosTheme.Font(20f, FontStyle.Bold),
                };
                b.Click += (s, e) => Press(key);
                // Keys fill the grid row by row; the grid's RightToLeft.No keeps 7-8-9 left to
                // right inside the right-to-left form.
                grid.Controls.Add(b, i % 3, i / 3);
            }

            var cancel = new PosButton { Text = "انصراف", Dock = DockStyle.Fill, Margin = new Padding(5),
                Color = PosTheme.MutedText, Outline = true };
            cancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; };
            var ok = new PosButton { Text = "تأیید", Dock = DockStyle.Fill, Margin = new Padding(5),
                Color = PosTheme.Success };
            ok.Click += (s, e) => Confirm();
            grid.Controls.Add(cancel, 0, 4);
            grid.Controls.Add(ok, 1, 4);
            // Confirm spans columns 1–2, so cancel takes a third of the last row.
            grid.SetColumnSpan(ok, 2);

            // Docking works through controls from the last added to the first, so the header ends
            // up on top, the display below it, and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(_display);
            Controls.Add(header);

            if (initial > 0)
            {
                // "0.##" keeps at most two decimals, e.g. 3.456 gives "3.46" and 12.50 gives
                // "12.5"; an initial value of zero or less leaves the buffer empty.
                _value = initial.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
                _fresh = true;
            }
            UpdateDisplay();
        }

        public decimal Value { get; private set; }

        private void Press(string key)
        {
            // The first key after an initial value clears it; a backspace at that point only
            // clears and does nothing else.
            if (_fresh) { _fresh = false; _value = ""; if (key == "⌫") { UpdateDisplay(); return; } }
            if (key == "⌫")
            {
                if (_value.Length > 0) _value = _value.Substring(0, _value.Length - 1);
            }
            else if (key == "C")
            {
                _value = "";
            }
            else if (key == ".")
            {
                // Allows only one point; pressing it on an empty buffer gives "0.".
                if (_allowDecimal && !_value.Contains("."))
                    _value = (_value.Length == 0 ? "0" : _value) + ".";
            }
            else
            {
                // A lone "0" is replaced rather than extended, so "0" then "5" gives "5".
                if (_value.Length < 12) _value = _value == "0" ? key : _value + key;
            }
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            // Highlights the display while the untouched initial value is shown.
            _display.BackColor = _fresh ? PosTheme.Lighten(PosTheme.Accent, 0.82f) : PosTheme.Background;
            if (_value.Length == 0) { _display.Text = Persian.Digits("0"); return; }
            decimal num;
            // Whole numbers get thousands grouping ("1234567" is shown as "1,234,567"); a buffer
            // containing a point, such as "12.", is shown as typed.
            if (decimal.TryParse(_value.TrimEnd('.'), System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.InvariantCulture, out num) && !_value.Contains("."))
                _display.Text = Persian.Digits(num.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture));
            else
                _display.Text = Persian.Digits(_value);
        }

        private void Confirm()
        {
            decimal num;
            // A trailing point is trimmed ("12." gives 12); an empty buffer fails to parse and
            // gives 0.
            Value = decimal.TryParse(_value.TrimEnd('.'), System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.InvariantCulture, out num) ? num : 0;
            DialogResult = DialogResult.OK;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            char c = e.KeyChar;
            // ارقام فارسی
            if (c >= '۰' && c <= '۹') c = (char)('0' + (c - '۰'));
            // '/' counts as the decimal point, like the on-screen key; Backspace, Enter and Escape
            // act as delete, confirm and cancel.
            if (char.IsDigit(c)) Press(c.ToString());
            else if (c == '.' || c == '/') Press(".");
            else if (c == (char)Keys.Back) Press("⌫");
            else if (c == (char)Keys.Enter) Confirm();
            else if (c == (char)Keys.Escape) DialogResult = DialogResult.Cancel;
        }

        /// <summary>نمایش صفحه عدد؛ مقدار انتخاب شده یا null در صورت انصراف.</summary>
        public static decimal? Ask(IWin32Window owner, string title, decimal initial, bool allowDecimal)
        {
            // Any result other than OK, including closing the window, returns null; using disposes
            // the form after its Value has been read.
            using (var f = new frmNumPad(title, initial, allowDecimal))
                return f.ShowDialog(owner) == DialogResult.OK ? (decimal?)f.Value : null;
        }
    }
}
