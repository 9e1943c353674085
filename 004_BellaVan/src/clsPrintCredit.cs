using System;
using System.Drawing;
using System.Drawing.Printing;

namespace BellaVan
{
    /// <summary>
    /// The software's credit line on printed pages, receipts and e-mails, shown while the option
    /// PrintCredit is on (the default). Attach adds it at the foot of every page of a document.
    /// </summary>
    internal static class clsPrintCredit
    {
        /// <summary>The credit's lines; empty when the option is off.</summary>
        public static string[] Lines
        {
            get
            {
                bool on;
                try { on = clsOption.PrintCredit; } catch (Exception) { on = true; }
                return on ? new[] { "تهیه شده با نرم‌افزار حسابداری و فروش" } : new string[0];
            }
        }

        /// <summary>The credit as one line; empty when the option is off.</summary>
        public static string Text { get { return string.Join(" ", Lines); } }

        /// <summary>Draws the credit in the box from its top (centred or right aligned) and returns the height used.</summary>
        public static float Draw(Graphics g, RectangleF box, bool center)
        {
            string[] lines = Lines;
            if (lines.Length == 0) return 0;
            float y = box.Top;
            using (Font font = new Font("Tahoma", 7f))
            using (StringFormat sf = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap) { Alignment = center ? StringAlignment.Center : StringAlignment.Near })
                foreach (string line in lines)
                {
                    float h = font.GetHeight(g) + 1;
                    g.DrawString(line, font, Brushes.Gray, new RectangleF(box.Left, y, box.Width, h), sf);
                    y += h;
                }
            return y - box.Top;
        }

        /// <summary>Prints the credit under the margin of every page of the document.</summary>
        public static void Attach(PrintDocument doc)
        {
            if (doc == null) return;
            doc.PrintPage += (sender, e) =>
            {
                if (e.Cancel) return;
                RectangleF foot = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Bottom + 4, e.MarginBounds.Width, Math.Max(0, e.PageBounds.Bottom - e.MarginBounds.Bottom - 4));
                if (foot.Height > 8) Draw(e.Graphics, foot, true);
            };
        }
    }
}
