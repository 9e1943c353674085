/*
 * Prints or previews a table on landscape pages laid out right to left. Print builds a
 * PrintDocument whose PrintPage handler draws a title line with the current date, a shaded header
 * row and as many data rows as fit on the page. DrawRow places each row's cells leftwards from the
 * right margin, using column widths shared out from the margin width in proportion to the weights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Crm
{
    public static class CrmPrint
    {
        public static void Print(string title, string[] headers, float[] weights, IList<string[]> rows, bool preview)
        {
            // The PrintPage handler captures this counter and keeps it across pages, so each page
            // starts at the first row not yet drawn.
            int index = 0;
            using (PrintDocument document = new PrintDocument())
            {
                document.DefaultPageSettings.Landscape = true;
                document.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                document.DocumentName = title;
                clsPrintCredit.Attach(document);
                document.PrintPage += delegate (object sender, PrintPageEventArgs e)
                {
                    Rectangle area = e.MarginBounds;
                    float totalWeight = weights.Sum();
                    // Example: weights {1, 3} on a 1000-wide area give columns 250 and 750 wide.
                    float[] widths = weights.Select(w => area.Width * w / totalWeight).ToArray();
                    float y = area.Top;
                    StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft)
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter
                    };
                    using (Font titleFont = new Font("Tahoma", 13, FontStyle.Bold))
                    using (Font headerFont = new Font("Tahoma", 9, FontStyle.Bold))
                    using (Font rowFont = new Font("Tahoma", 9))
                    {
                        e.Graphics.DrawString(clsDigits.Convert(title + "      " + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Now)), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 30), format);
                        y += 36;
                        const float rowHeight = 24;
                        // The handler redraws the title and header on every page because y starts
                        // at the top margin each time.
                        DrawRow(e.Graphics, headers, widths, area.Right, y, rowHeight, headerFont, format, true);
                        y += rowHeight;
                        // The loop stops when the rows run out or when the next row would cross
                        // the bottom margin.
                        while (index < rows.Count && y + rowHeight <= area.Bottom)
                        {
                            DrawRow(e.Graphics, rows[index].Select(clsDigits.Convert).ToArray(), widths, area.Right, y, rowHeight, rowFont, format, false);
                            y += rowHeight;
                            index++;
                        }
                    }
                    // Another page is requested while undrawn rows remain.
                    e.HasMorePages = index < rows.Count;
                };

                // The preview only shows the pages; otherwise the document prints only when the
                // print dialog returns OK.
                if (preview)
                {
                    using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized })
                        dialog.ShowDialog();
                }
                else
                {
                    using (PrintDialog dialog = new PrintDialog { Document = document })
                        if (dialog.ShowDialog() == DialogResult.OK)
                            document.Print();
                }
            }
        }

        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y, float height, Font font, StringFormat format, bool header)
        {
            float x = right;
            // Extra cells beyond the weights are dropped, and a short row leaves its trailing
            // columns undrawn.
            for (int i = 0; i < cells.Length && i < widths.Length; i++)
            {
                // x moves left before drawing, so the first cell sits against the right margin.
                // With right 1000 and widths 250 and 750, the cells span 750–1000 and 0–750.
                x -= widths[i];
                RectangleF rect = new RectangleF(x, y, widths[i], height);
                if (header) g.FillRectangle(Brushes.Gainsboro, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                // A null cell prints as an empty string, and the text is inset 3 units on each
                // side so it stays clear of the cell border.
                g.DrawString(cells[i] ?? "", font, Brushes.Black, RectangleF.Inflate(rect, -3, 0), format);
            }
        }
    }
}
