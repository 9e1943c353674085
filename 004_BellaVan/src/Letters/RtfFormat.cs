using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// Paragraph formatting a RichTextBox will not give us through the .NET
    /// API, and how much room its content takes at its current width.
    /// </summary>
    internal static class RtfFormat
    {
        // MSDN: WM_USER == 0x0400.
        private const int WM_USER = 0x0400;

        // richedit.h.
        private const int EM_GETPARAFORMAT = WM_USER + 61;   // == 1085
        /// <summary>
        /// Every call sends a full PARAFORMAT2 with only one dwMask bit set, so the control changes
        /// that attribute alone and leaves the rest of the paragraph as it is.
        /// </summary>
        private const int EM_SETPARAFORMAT = WM_USER + 71;   // == 1095
        private const uint PFM_SPACEAFTER  = 0x00000080;
        private const uint PFM_LINESPACING = 0x00000100;

        // richedit.h.
        private const int EM_REQUESTRESIZE = WM_USER + 65;   // == 1089

        /// <summary>
        /// This overload passes the structure by reference, so the control can both read it and
        /// fill it in.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(
            IntPtr hWnd, int msg, IntPtr wParam, ref PARAFORMAT2 lParam);

        /// <summary>
        /// This overload is for messages that take no structure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(
            IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        // The control checks cbSize, so it must be the size of the whole
        // structure, tab array included.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct PARAFORMAT2
        {
            public int cbSize;
            public uint dwMask;

            public short wNumbering;
            public short wEffects;
            public int dxStartIndent;
            public int dxRightIndent;
            public int dxOffset;
            public short wAlignment;

            public short cTabCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] rgxTabs;

            public int dySpaceBefore;
            public int dySpaceAfter;
            public int dyLineSpacing;

            public short sStyle;

            public byte bLineSpacingRule;
            public byte bOutlineLevel;
            public short wShadingWeight;
            public short wShadingStyle;
            public short wNumberingStart;
            public short wNumberingStyle;
            public short wNumberingTab;
            public short wBorderSpace;
            public short wBorderWidth;
            public short wBorders;
        }

        /// <summary>
        /// Every message here starts from this, so cbSize and the 32-slot tab array always match
        /// the declared layout.
        /// </summary>
        private static PARAFORMAT2 New()
        {
            return new PARAFORMAT2
            {
                cbSize = Marshal.SizeOf(typeof(PARAFORMAT2)),
                rgxTabs = new int[32],
            };
        }

        /// <summary>
        /// Sets the line spacing of the selected paragraphs as a multiple of
        /// single spacing, so 1.5 means one and a half lines.
        /// </summary>
        public static void LineSpacing(RichTextBox box, float times)
        {
            var pf = New();
            pf.dwMask         = PFM_LINESPACING;
            pf.bLineSpacingRule = 5;                       // multiple, in 20ths of a line
            // 1.5 lines becomes 30 twentieths, and 1 becomes 20.
            pf.dyLineSpacing  = (int)Math.Round(times * 20);

            SendMessage(box.Handle, EM_SETPARAFORMAT, IntPtr.Zero, ref pf);
        }

        /// <summary>
        /// Line spacing as the control reports it back — in lines, so 1.5 comes
        /// back as 1.5. 0 when the control does not report it or uses another rule.
        /// </summary>
        public static float LineSpacing(RichTextBox box)
        {
            var pf = New();
            // The control fills dwMask with the attributes it reports, so the check below reads
            // that mask and not the zero that New() left.
            SendMessage(box.Handle, EM_GETPARAFORMAT, IntPtr.Zero, ref pf);

            if ((pf.dwMask & PFM_LINESPACING) == 0) return 0f;

            switch (pf.bLineSpacingRule)
            {
                case 0: return 1f;                                      // single
                case 1: return 1.5f;                                    // one and a half
                case 2: return 2f;                                      // double
                case 5: return pf.dyLineSpacing / 20f;                  // multiple, in 20ths of a line
                default: return 0f;
            }
        }

        /// <summary>
        /// Sets the space after the selected paragraphs, given in points and
        /// sent in twips.
        /// </summary>
        public static void SpaceAfter(RichTextBox box, float points)
        {
            var pf = New();
            pf.dwMask = PFM_SPACEAFTER;
            // Points are turned into twips at 20 per point, so 6 pt goes out as 120.
            pf.dySpaceAfter = (int)Math.Round(points * 20);

            SendMessage(box.Handle, EM_SETPARAFORMAT, IntPtr.Zero, ref pf);
        }

        /// <summary>
        /// How much vertical space the control wants for its current content at
        /// its current width, in pixels. Asked for, not assumed.
        ///
        /// There is no EM_GETCONTENTHEIGHT; EM_REQUESTRESIZE is what the control
        /// uses to size itself to its content, and it answers with the rectangle.
        /// </summary>
        public static int ContentHeight(RichTextBox box)
        {
            int height = 0;
            // The control raises ContentsResized while SendMessage is still running, so height is
            // set before the method returns. If the event never fires, the result is 0.
            ContentsResizedEventHandler handler =
                (s, e) => height = e.NewRectangle.Height;

            box.ContentsResized += handler;
            try
            {
                SendMessage(box.Handle, EM_REQUESTRESIZE, IntPtr.Zero, IntPtr.Zero);
            }
            finally
            {
                // Removed even on failure, so the box holds no handler that writes into this
                // call's local.
                box.ContentsResized -= handler;
            }
            return height;
        }
    }
}
