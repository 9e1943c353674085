/*
 * Builds and runs two kinds of appointment print jobs: a one-page receipt for a single booking and
 * a table that spans several pages. ReceiptDocument only assembles a PrintDocument whose PrintPage
 * handler lays the receipt out top to bottom with a running y coordinate. PrintReceipt wraps that
 * document in using and passes it to Run. PrintTable builds its document inline and pages through
 * its rows with a counter shared by its BeginPrint and PrintPage handlers. Run chooses between a
 * preview window and the printer dialog, and turns any exception into a log entry and a warning
 * box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>چاپ رسید و چاپ فهرست نوبت\u200cها.</summary>
    internal static class ApptPrint
    {
        /// <summary>
        /// Shared right-to-left formats, centred or aligned to the near (right) edge, vertically
        /// centred, with an ellipsis when text overflows its rectangle; they are static and reused
        /// for every page drawn.
        /// </summary>
        static readonly StringFormat Center = new StringFormat(StringFormatFlags.DirectionRightToLeft)
        { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
        static readonly StringFormat Near = new StringFormat(StringFormatFlags.DirectionRightToLeft)
        { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

        /// <summary>
        /// رسید یک نوبت - روی برگهٔ رسید با پهنای تنظیم\u200cشده
        /// یا برگهٔ A5. تلفن فروشگاه همان تنظیمِ دیگر چاپ\u200cها (StoreTel) است.
        /// </summary>
        public static void PrintReceipt(ApptBooking b, bool preview)
        {
            // A null booking prints nothing.
            if (b == null) return;
            // The document is disposed as soon as Run returns, so preview and printing both finish
            // inside Run.
            using (var doc = ReceiptDocument(b))
                Run(doc, preview, "چاپ رسید " + ApptText.Booking);
        }

        /// <summary>سندِ چاپِ رسیدِ یک نوبت - جدا از اجرا تا جای دیگر هم بتواند از آن استفاده کند.</summary>
        internal static PrintDocument ReceiptDocument(ApptBooking b)
        {
            var s = ApptSettings.Current;
            // Store name and phone are read once here; any exception leaves them empty, and their
            // lines are then left off the receipt.
            string store = ""; try { store = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { }
            string tel = ""; try { tel = (clsOption.StoreTel ?? "").Trim(); } catch (Exception) { }
            // Each row is a label and a value; these fixed rows always print, and the optional
            // ones below are added only when their value is not blank.
            var rows = new List<string[]>
            {
                new[] { ApptText.Client, b.Display },
                new[] { ApptText.Provider, b.ProviderName ?? "" },
                new[] { "روز", ApptTime.DayName(b.BookDate.DayOfWeek) },
                new[] { "تاریخ", ApptUi.Date(b.BookDate) },
                new[] { "ساعت", ApptTime.Text(b.StartMin) }
            };
            if (!string.IsNullOrWhiteSpace(b.Service)) rows.Add(new[] { "خدمت", b.Service.Trim() });
            if (!string.IsNullOrWhiteSpace(b.PhoneToUse)) rows.Add(new[] { "موبایل", b.PhoneToUse });
            if (!string.IsNullOrWhiteSpace(b.Notes)) rows.Add(new[] { "توضیحات", b.Notes.Trim() });

            var doc = new PrintDocument();
            doc.DocumentName = "رسید " + ApptText.Booking + " " + b.BookingNumber;
            // PaperSize takes hundredths of an inch, so a width in millimetres is divided by 25.4
            // and multiplied by 100: 80 mm gives 314.96, rounded to 315. The height is fixed at
            // 620, which is 6.2 inches.
            if (s.ReceiptWidthMm > 0)
            {
                int widthHundredths = (int)Math.Round(s.ReceiptWidthMm / 25.4 * 100);
                doc.DefaultPageSettings.PaperSize = new PaperSize("Receipt", widthHundredths, 620);
                doc.DefaultPageSettings.Margins = new Margins(12, 12, 14, 14);
            }
            else
            {
                // A zero or negative width falls back to A5, 583 by 827 hundredths of an inch
                // (about 148 by 210 mm), with half-inch margins.
                doc.DefaultPageSettings.PaperSize = new PaperSize("A5", 583, 827);
                doc.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            }
            clsPrintCredit.Attach(doc);
            // Everything is drawn on one page; y advances by each block's height so the blocks
            // stack without overlapping.
            doc.PrintPage += (o, e) => {
                var g = e.Graphics;
                RectangleF area = e.MarginBounds;
                float y = area.Top;
                // Fonts and the dashed separator pen are created for each page and disposed when
                // the page is done.
                using (var titrFont = new Font("Tahoma", 12f, FontStyle.Bold))
                using (var numberFont = new Font("Tahoma", 16f, FontStyle.Bold))
                using (var boldFont = new Font("Tahoma", 9f, FontStyle.Bold))
                using (var regFont = new Font("Tahoma", 9f))
                using (var smallFont = new Font("Tahoma", 7.5f))
                using (var pen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                {
                    // The store line and its 26 units of height appear only when a store name was
                    // found.
                    if (store.Length > 0)
                    {
                        g.DrawString(store, titrFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 26), Center);
                        y += 26;
                    }
                    g.DrawString("رسید " + ApptText.Booking, boldFont, Brushes.Black,
                        new RectangleF(area.Left, y, area.Width, 20), Center);
                    y += 24;
                    g.DrawLine(pen, area.Left, y, area.Right, y);
                    y += 6;
                    g.DrawString("شماره پیگیری", smallFont, Brushes.Black,
                        new RectangleF(area.Left, y, area.Width, 14), Center);
                    y += 14;
                    // The booking number is drawn large in its own band between two dashed lines.
                    g.DrawString(ApptUi.Num(b.BookingNumber), numberFont, Brushes.Black,
                        new RectangleF(area.Left, y, area.Width, 30), Center);
                    y += 34;
                    g.DrawLine(pen, area.Left, y, area.Right, y);
                    y += 8;
                    // Labels sit in a right-hand column that is 95 units wide or 38% of the
                    // printable width, whichever is smaller. On a 291-wide receipt 0.38 × 291 ≈
                    // 110.6, so 95 is used, and the value takes the rest minus a 4-unit gap.
                    float labelWidth = Math.Min(95f, area.Width * 0.38f);
                    foreach (var r in rows)
                    {
                        // Values are measured at the value column's width so long notes wrap; the
                        // row height is that text height plus 4, and never less than 20.
                        var text = clsDigits.Convert(r[1] ?? "");
                        var v = g.MeasureString(text, regFont, (int)(area.Width - labelWidth - 4), Near);
                        float h = Math.Max(20, v.Height + 4);
                        g.DrawString(r[0] + ":", boldFont, Brushes.Black,
                            new RectangleF(area.Right - labelWidth, y, labelWidth, h), Near);
                        // The time row is recognised by its label and its value drawn bold.
                        g.DrawString(text, r[0] == "ساعت" ? boldFont : regFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width - labelWidth - 4, h), Near);
                        y += h;
                    }
                    y += 4;
                    g.DrawLine(pen, area.Left, y, area.Right, y);
                    y += 6;
                    if (!string.IsNullOrWhiteSpace(s.ReceiptFooter))
                    {
                        var footer = clsDigits.Convert(s.ReceiptFooter.Trim());
                        // Footer height is measured at full width, so a footer of several lines
                        // pushes the following lines down.
                        float fh = g.MeasureString(footer, smallFont, (int)area.Width, Center).Height + 4;
                        g.DrawString(footer, smallFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, fh), Center);
                        y += fh;
                    }
                    if (tel.Length > 0)
                    {
                        g.DrawString("تلفن: " + clsDigits.Convert(tel), smallFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 16), Center);
                        y += 16;
                    }
                    // The issue stamp uses the time each page is rendered, so a preview and a
                    // later print can show different times.
                    g.DrawString("صدور: " + ApptUi.Date(DateTime.Now) + " " + clsDigits.Convert(DateTime.Now.ToString("HH:mm")),
                        smallFont, Brushes.DimGray, new RectangleF(area.Left, y, area.Width, 16), Center);
                    // The receipt is always one page; anything that falls below the page bottom is
                    // not carried over.
                    e.HasMorePages = false;
                }
            };
            return doc;
        }

        /// <summary>چاپ یک جدول ساده در چند صفحه (فهرست یک روز تک\u200cصفحه نیست).</summary>
        public static void PrintTable(string title, string subtitle, string[] headers, float[] weights,
            List<string[]> data, bool landscape, bool preview)
        {
            // Row position shared by both handlers; it keeps its value between PrintPage calls so
            // each page continues where the last one stopped.
            int index = 0;
            using (var doc = new PrintDocument())
            {
                doc.DocumentName = title;
                doc.DefaultPageSettings.Landscape = landscape;
                doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                clsPrintCredit.Attach(doc);
                // Resetting at BeginPrint lets the same document be printed again after a preview,
                // starting from the first row.
                doc.BeginPrint += (o, e) => { index = 0; };
                doc.PrintPage += (o, e) => {
                    var g = e.Graphics;
                    RectangleF area = e.MarginBounds;
                    float y = area.Top;
                    using (var titr = new Font("Tahoma", 13f, FontStyle.Bold))
                    using (var bt = new Font("Tahoma", 8.5f, FontStyle.Bold))
                    using (var f = new Font("Tahoma", 8.5f))
                    using (var pen = new Pen(Color.FromArgb(150, 150, 150)))
                    using (var shade = new SolidBrush(Color.FromArgb(232, 242, 246)))
                    {
                        // Each page repeats the store name and title heading; if reading the name
                        // fails, only the title is shown.
                        string store = ""; try { store = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { }
                        g.DrawString(store.Length > 0 ? store + " - " + title : title, titr, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 26), Center);
                        y += 28;
                        if (!string.IsNullOrWhiteSpace(subtitle))
                        {
                            g.DrawString(clsDigits.Convert(subtitle), f, Brushes.Black,
                                new RectangleF(area.Left, y, area.Width, 18), Center);
                            y += 20;
                        }
                        y += 4;
                        // Column widths are proportional to the weights: weights 1, 2, 1 over a
                        // 700-wide area give 175, 350 and 175. weights needs at least as many
                        // entries as any row has cells.
                        float total = weights.Sum();
                        var widths = weights.Select(w => area.Width * w / total).ToArray();
                        float rowH = 20;

                        Action<string[], bool> row = (cells, head) => {
                            // Columns are laid out from the right edge leftwards, so the first
                            // cell sits at the right for right-to-left reading.
                            float x = area.Right;
                            for (int i = 0; i < cells.Length; i++)
                            {
                                var rect = new RectangleF(x - widths[i], y, widths[i], rowH);
                                if (head) g.FillRectangle(shade, rect);
                                g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                                // Text is inset 2 units on each side so it does not touch the cell
                                // borders.
                                var inner = new RectangleF(rect.X + 2, rect.Y, rect.Width - 4, rect.Height);
                                g.DrawString(clsDigits.Convert(cells[i] ?? ""), head ? bt : f, Brushes.Black, inner, Center);
                                x -= widths[i];
                            }
                            y += rowH;
                        };
                        // The header row is drawn at the top of every page.
                        row(headers, true);
                        // Rows are added while a whole 20-unit row still fits above the bottom
                        // margin, and index moves past each row drawn.
                        while (index < data.Count && y + rowH <= area.Bottom)
                            row(data[index++], false);
                        // Another page is requested while rows remain.
                        e.HasMorePages = index < data.Count;
                    }
                };
                Run(doc, preview, "چاپ " + title);
            }
        }

        static void Run(PrintDocument doc, bool preview, string caption)
        {
            try
            {
                // Preview shows the document in a maximised preview window; otherwise the print
                // dialog is shown and printing starts only on OK.
                if (preview)
                {
                    using (var dlg = new PrintPreviewDialog { Document = doc, WindowState = FormWindowState.Maximized })
                        dlg.ShowDialog();
                }
                else
                {
                    using (var dlg = new PrintDialog { Document = doc })
                        if (dlg.ShowDialog() == DialogResult.OK) doc.Print();
                }
            }
            catch (Exception ex)
            {
                // Failures while previewing or printing are logged with the caption and reported
                // to the user, and are not passed on to the caller.
                clsErrorLog.Write(ex, caption);
                AppMessageBox.Show("چاپ انجام نشد: " + ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
