/*
 * Rewrites typed characters across the application before controls see them. A message filter,
 * added once by Install, catches WM_CHAR for code units 0x0660 to 0x06FF, maps them through Fix
 * and writes the result back into the message, leaving password fields untouched. It never
 * consumes a message.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پیش از رسیدن WM_CHAR به کنترل، نویسهٔ عربی را با <see cref="Fix"/> به شکل فارسی برمی‌گرداند؛
    /// کادرهای رمز دست نمی‌خورند.
    /// </summary>
    public class clsPersianInput : IMessageFilter
    {
        private const int WM_CHAR = 0x0102;
        private const int GWL_STYLE = -16;
        private const int ES_PASSWORD = 0x0020;

        private static bool installed;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        public static void Install()
        {
            if (installed) return;
            installed = true;
            Application.AddMessageFilter(new clsPersianInput());
        }

        /// <summary>یکسان‌سازی نویسهٔ عربی به شکل فارسی.</summary>
        public static char Fix(char c)
        {
            if (c == 'ى') return 'ی';   // U+0649 → fa U+06CC
            if (c == 'ك') return 'ک';   // U+0643 → fa U+06A9
            if (c == 'ي') return 'ی';   // U+064A → fa U+06CC
            // Digits shift by their offset from zero: U+0663 is 3 past U+0660, so it becomes
            // U+06F0 + 3 = U+06F3.
            if (c >= '٠' && c <= '٩') return (char)('۰' + (c - '٠'));   // ارقام فارسی
            return c;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_CHAR) return false;
            long wParam = m.WParam.ToInt64();
            if (wParam < 0x0660 || wParam > 0x06FF) return false;
            char original = (char)wParam;
            char fixed2 = Fix(original);
            // Characters that Fix leaves alone exit here, before any window lookup.
            if (fixed2 == original) return false;
            try
            {
                if (IsPasswordTarget(m.HWnd)) return false;
            }
            catch (Exception)
            {
                return false;
            }
            // Returning false after changing WParam lets the message reach the control carrying
            // the new character.
            m.WParam = (IntPtr)fixed2;
            return false;
        }

        private static bool IsPasswordTarget(IntPtr hwnd)
        {
            TextBox textBox = Control.FromHandle(hwnd) as TextBox;
            if (textBox != null && (textBox.UseSystemPasswordChar || clsPasswordReveal.IsPasswordBox(textBox)))
                return true;
            // Native edit windows with no managed TextBox are caught by the ES_PASSWORD style bit.
            return (GetWindowLong(hwnd, GWL_STYLE) & ES_PASSWORD) != 0;
        }
    }
}
