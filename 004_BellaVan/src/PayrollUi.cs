/*
 * Holds fixed values shared by the payroll screens: ten one-character glyph strings and a single
 * accent color.
 */
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Classes;

namespace BellaVan
{
    internal static class PayrollUi
    {
        public const string GlyphPayroll = "\uE8C7";
        public const string GlyphAttendance = "\uE823";
        public const string GlyphSettings = "\uE713";
        public const string GlyphPrint = "\uE749";
        public const string GlyphDocument = "\uE8A5";
        public const string GlyphView = "\uE7B3";
        public const string GlyphUndo = "\uE7A7";
        public const string GlyphRefresh = "\uE72C";
        public const string GlyphDelete = "\uE74D";
        public const string GlyphImport = "\uE8B5";
        /// <summary>
        /// Accent is static readonly rather than const because a Color struct cannot be a
        /// compile-time constant.
        /// </summary>
        public static readonly System.Drawing.Color Accent = System.Drawing.Color.FromArgb(13, 148, 136);
    }
}
