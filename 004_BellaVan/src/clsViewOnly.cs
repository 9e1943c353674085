/*
 * Puts a WinForms form into a view-only state. Lock disables every control in a tree except those
 * kept and makes Telerik grids read-only, and BlockKey tells a key handler which keystrokes to
 * swallow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public static class clsViewOnly
    {
        /// <summary>
        /// A control that holds a kept control is recursed into rather than disabled, because
        /// disabling a parent would also disable the kept child.
        /// </summary>
        public static void Lock(Control root, params Control[] keep)
        {
            foreach (Control c in root.Controls)
            {
                if (keep.Contains(c)) continue;

                // Grids are made read-only instead of disabled, so they stay enabled.
                if (c is RadGridView rv)
                {
                    rv.ReadOnly = true;
                    rv.AllowAddNewRow = false;
                    rv.AllowDeleteRow = false;
                    rv.AllowEditRow = false;
                }
                else if (keep.Any(k => c.Contains(k)))
                {
                    Lock(c, keep);  // دارای فرزند نگه‌داشتنی
                }
                else
                {
                    c.Enabled = false; // همه‌شان locked می‌شوند
                }
            }
        }

        /// <summary>
        /// Returns true to block a key. Escape and printKey must match exactly, so a printKey of
        /// Ctrl+P passes before the Ctrl rule would block it.
        /// </summary>
        public static bool BlockKey(Keys keyData, Keys printKey)
        {
            // Esc و PrintKey (به‌صورت override شده) مجازند
            if (keyData == Keys.Escape || keyData == printKey) return false;

            var key = keyData & Keys.KeyCode;
            // F1..F24
            if (key >= Keys.F1 && key <= Keys.F24) return true;
            // Ctrl/Alt
            if ((keyData & (Keys.Control | Keys.Alt)) != 0) return true;
            // Del / Ins
            if (key == Keys.Delete || key == Keys.Insert) return true;
            return false;
        }
    }

}
