using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Number boxes that group thousands while typing: Attach reformats the box on every change and
    /// keeps the caret after the same digit; Parse reads such text back (Persian digits and any
    /// separators allowed) and Format writes a number the same way.
    /// </summary>
    internal static class clsLiveNumber
    {
        public static decimal Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return 0;
            string latin = new string(text.Select(c => c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c >= '٠' && c <= '٩' ? (char)('0' + (c - '٠')) : c == '٫' || c == '/' ? '.' : c)
                .Where(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            decimal value;
            return decimal.TryParse(latin, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>The number with thousands grouped; with decimals up to two decimal places, otherwise rounded.</summary>
        public static string Format(decimal value, bool decimals)
        {
            return decimals ? value.ToString("#,0.##", CultureInfo.InvariantCulture) : Math.Round(value, 0).ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static void Attach(TextBox box, bool decimals)
        {
            if (box == null) return;
            bool busy = false;
            box.TextChanged += delegate
            {
                if (busy) return;
                string text = box.Text;
                // Typing a decimal point or a trailing zero after it is left alone until the next digit.
                if (text.Length == 0 || text == "-" || (decimals && (text.EndsWith(".") || text.EndsWith("٫") || (text.Contains(".") && text.EndsWith("0"))))) return;
                int digitsBefore = text.Take(box.SelectionStart).Count(char.IsDigit);
                string formatted = Format(Parse(text), decimals);
                if (!decimals && text.Contains(".")) formatted = Format(Math.Truncate(Parse(text)), false);
                if (formatted == text) return;
                busy = true;
                box.Text = formatted;
                int caret = 0, seen = 0;
                while (caret < formatted.Length && seen < digitsBefore) { if (char.IsDigit(formatted[caret])) seen++; caret++; }
                box.SelectionStart = caret;
                busy = false;
            };
            box.KeyPress += (s, e) =>
            {
                char c = e.KeyChar;
                if (char.IsControl(c) || char.IsDigit(c) || (c >= '۰' && c <= '۹') || c == '-' || (decimals && (c == '.' || c == '٫' || c == '/'))) return;
                e.Handled = true;
            };
        }
    }
}
