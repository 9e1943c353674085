/*
 * Picks the user-interface font family once and builds fonts from it. The family is the first
 * installed name from a short preference list, with Tahoma as the fallback. Apply walks a control
 * tree and moves every control not already on that family onto it, keeping each control's size and
 * style.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// قلم رابط کاربری برنامه: نخستین خانوادهٔ نصب‌شده از فهرست فارسی، وگرنه Tahoma.
    /// </summary>
    public static class clsUiFont
    {
        private static readonly string[] Wanted = { "Vazir", "IRANSans", "B Yekan", "Tahoma" };
        private static string _family;

        public static string Family
        {
            get
            {
                // The lookup runs only on first use and the result is cached for the process, so
                // fonts installed later are not noticed.
                if (_family == null)
                {
                    _family = "Tahoma";
                    // Names match case-insensitively and list order decides: when the first and
                    // second names are both installed, the first wins.
                    using (var installed = new InstalledFontCollection())
                        foreach (string wanted in Wanted)
                            if (installed.Families.Any(f => string.Equals(f.Name, wanted, StringComparison.OrdinalIgnoreCase)))
                            {
                                _family = wanted;
                                break;
                            }
                }
                return _family;
            }
        }

        public static Font Make(float size)
        {
            return Make(size, FontStyle.Regular);
        }

        public static Font Make(float size, FontStyle style)
        {
            return new Font(Family, size, style, GraphicsUnit.Point, 178);
        }

        /// <summary>قلم کنترل و همهٔ فرزندانش را با همان اندازه و سبک به قلم رابط می‌برد.</summary>
        public static void Apply(Control root)
        {
            if (root == null) return;
            // Controls already on the family are skipped, so calling Apply again on the same tree
            // creates no new fonts.
            if (root.Font.Name != Family) root.Font = Make(root.Font.SizeInPoints, root.Font.Style);
            foreach (Control child in root.Controls) Apply(child);
        }
    }
}
