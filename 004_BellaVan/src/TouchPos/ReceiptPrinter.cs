/*
 * Lays out a sales receipt with one Render routine that runs in two modes: a measuring pass that
 * only advances a vertical cursor and returns the height, and a drawing pass that paints the same
 * layout. CreateDocument runs the measuring pass on the printer's measurement graphics to size a
 * custom paper length, then draws in its PrintPage handler. RenderToBitmap does the same against
 * bitmaps for on-screen preview. Print walks every configured print target and copy, setting a
 * per-copy title on the shared ReceiptData before building each document and clearing it at the
 * end. ReceiptWriter holds the cursor and the width, and every layout step goes through it so both
 * passes advance by the same amounts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// Prints the generated receipt on the thermal receipt printer of the POS
    /// through the standard Windows printing stack (the printer driver), and provides
    /// a rendered bitmap of the same receipt for screen preview.
    /// </summary>
    public class ReceiptPrinter
    {
        /// <summary>
        /// Supplies paper width, offset, printer names, print targets and the preview switch; it is
        /// read on every call, so changed settings apply to the next print.
        /// </summary>
        private readonly PosSettings _settings;

        public ReceiptPrinter(PosSettings settings) { _settings = settings; }

        /// <summary>
        /// The width the receipt is laid out in, in hundredths of an inch (printer units).
        /// </summary>
        private float PrintableWidth
        {
            // 58 mm paper is laid out 48 mm wide and any other paper 72 mm wide, which is about
            // 189 or 283 hundredths of an inch.
            get { return MmToHundredths(_settings.ReceiptWidthMm == 58 ? 48 : 72); }
        }

        /// <summary>
        /// Example: 80 mm / 25.4 * 100 = 314.96 hundredths of an inch.
        /// </summary>
        private static float MmToHundredths(float mm) { return mm / 25.4f * 100f; }

        /// <summary>
        /// Prints the receipt once for every print target (receipt printer plus every
        /// copy printer), each with its own title and copy count. Multi-copy printers
        /// get a "نسخه x از y" label on every page.
        /// </summary>
        public void Print(ReceiptData receipt, IWin32Window owner)
        {
            // Failures are collected per target, so one failing printer does not stop the rest
            // from printing.
            var errors = new List<string>();
            // The outer try exists for its finally: CopyTitle is cleared even when a target fails
            // or enumerating the targets throws, so a later render of the same ReceiptData carries
            // no copy label.
            try
            {
                foreach (PrintTarget target in _settings.PrintTargets())
                {
                    try { PrintTo(receipt, target, owner); }
                    catch (Exception ex)
                    {
                        // Each message is prefixed with the target's trimmed caption when it has
                        // one.
                        errors.Add(string.IsNullOrWhiteSpace(target.Caption) ? ex.Message : target.Caption.Trim() + ": " + ex.Message);
                    }
                }
            }
            finally { receipt.CopyTitle = null; }
            if (errors.Count > 0)
            {
                // All target errors are reported together, one per line, after every target has
                // been tried. With no targets nothing prints and nothing is thrown.
                throw new InvalidOperationException(string.Join("\n", errors));
            }
        }

        private void PrintTo(ReceiptData receipt, PrintTarget target, IWin32Window owner)
        {
            // A copy count of zero or less still prints once.
            int total = Math.Max(1, target.Copies);
            string caption = string.IsNullOrWhiteSpace(target.Caption) ? null : target.Caption.Trim();
            for (int copy = 1; copy <= total; copy++)
            {
                // Set before CreateDocument because both its height measurement and the later
                // PrintPage drawing read it. With two or more copies the title is the caption, if
                // any, followed by a copy-of-total label. With one copy it is only the caption,
                // which may be null and then adds no title line.
                receipt.CopyTitle = total > 1
                    ? (caption == null ? "" : caption + " - ") + "نسخه " + Persian.Number(copy) + " از " + Persian.Number(total)
                    : caption;
                using (PrintDocument doc = CreateDocument(receipt, target.PrinterName))
                {
                    // With preview on, each copy opens its own modal preview dialog instead of
                    // printing directly.
                    if (_settings.ShowPreview)
                    {
                        using (var preview = new PrintPreviewDialog { Document = doc, WindowState = FormWindowState.Maximized, RightToLeft = RightToLeft.Yes })
                        {
                            preview.ShowDialog(owner);
                        }
                    }
                    else { doc.Print(); }
                }
            }
        }

        /// <summary>Builds a PrintDocument that renders the receipt for the given data.</summary>
        public PrintDocument CreateDocument(ReceiptData receipt)
        {
            // Uses the printer named in the settings.
            return CreateDocument(receipt, _settings.PrinterName);
        }

        /// <summary>Builds a PrintDocument for a specific printer (empty = the Windows default).</summary>
        public PrintDocument CreateDocument(ReceiptData receipt, string printerName)
        {
            var doc = new PrintDocument();
            doc.DocumentName = "Receipt " + receipt.DocumentNumber;
            // A null or empty name leaves the Windows default printer selected.
            if (!string.IsNullOrEmpty(printerName))
            {
                doc.PrinterSettings.PrinterName = printerName;
            }
            // Fails before any layout when the named printer is not valid; the message includes
            // the name that was given.
            if (!doc.PrinterSettings.IsValid)
            {
                throw new InvalidOperationException("چاپگر «" + printerName + "» پیدا نشد. از دکمه تنظیمات، چاپگر فیش را انتخاب کنید.");
            }
            float width = PrintableWidth;

            // Measure the required page height first, then lay out the physical page with
            // that height, so the driver never has to shrink (distort) the receipt.
            float neededHeight;
            // On printer graphics GraphicsUnit.Display is 1/100 inch, so the measured height is in
            // the same units as PaperSize.
            using (Graphics measure = doc.PrinterSettings.CreateMeasurementGraphics())
            {
                measure.PageUnit = GraphicsUnit.Display;
                neededHeight = Render(measure, receipt, width, false);
            }

            int paperWidth = (int)Math.Round(MmToHundredths(_settings.ReceiptWidthMm));
            // Paper width is the full configured width, rounded; the height is the measured
            // content plus 40 hundredths (0.4 inch) of slack. Example: 80 mm paper gives 315 by
            // ceiling(height) + 40.
            doc.DefaultPageSettings.PaperSize = new PaperSize("Receipt", paperWidth, (int)Math.Ceiling(neededHeight) + 40);
            // Zero margins so the layout can use the full paper width.
            doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            doc.OriginAtMargins = false;
            doc.PrintPage += (s, e) =>
            {
                // The same unit as the measuring pass, so the drawing matches the measured height.
                e.Graphics.PageUnit = GraphicsUnit.Display;
                RectangleF area = e.PageSettings.PrintableArea;
                float printableWidth = area.Width;
                float originX = area.X;
                // A printable area that is zero or more than 10% wider than the paper is treated
                // as unreported. For 80 mm paper (315) anything above 346.5 falls back.
                if (printableWidth <= 0 || printableWidth > paperWidth * 1.1f)
                {
                    // The driver does not report a printable area; print at the configured
                    // width from the left edge of the paper.
                    printableWidth = width;
                    originX = 0;
                }
                // The receipt is never laid out wider than the printable area. It is centred
                // within that area when narrower, then shifted right by the configured offset.
                // Example: printable width 300 and layout width 283.46 give a centring shift of
                // about 8.27, plus the offset.
                float layoutWidth = Math.Min(width, printableWidth);
                e.Graphics.TranslateTransform(originX + Math.Max(0, (printableWidth - layoutWidth) / 2f) + MmToHundredths(_settings.ReceiptOffsetMm), 0);
                Render(e.Graphics, receipt, layoutWidth, true);
                // Every receipt is one page; the paper height was sized to hold it.
                e.HasMorePages = false;
            };
            return doc;
        }

        /// <summary>
        /// Renders the receipt into a bitmap at the given resolution (203 dpi by default),
        /// at the printable width of 48/72 mm with a small margin so nothing is clipped.
        /// </summary>
        public Bitmap RenderToBitmap(ReceiptData receipt, int dpi = 203)
        {
            // Layout width in hundredths of an inch, the same as on paper.
            float width = PrintableWidth;   // hundredths of an inch
            float heightHundredths;
            // A 1x1 bitmap at 100 dpi drawn in pixel units makes one unit equal 1/100 inch, so the
            // measuring pass returns the same units as on the printer.
            using (Bitmap probe = new Bitmap(1, 1))
            {
                probe.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(probe))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    heightHundredths = Render(g, receipt, width, false);
                }
            }
            // Example: at the default 203 dpi the scale is 2.03, so a 72 mm layout gives (283.46 +
            // 16) * 2.03 = 607.9, rounded up to 608 px wide.
            float scale = dpi / 100f;   // hundredths of inch to pixels
            int bitmapWidth = (int)Math.Ceiling((width + 16) * scale);
            int bitmapHeight = (int)Math.Ceiling((heightHundredths + 16) * scale);
            Bitmap bmp = new Bitmap(bitmapWidth, bitmapHeight);
            // Resolution stays at 100 dpi while drawing so fonts come out at the size measured on
            // the probe; the scale transform supplies the enlargement.
            bmp.SetResolution(100, 100);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Pixel;
                g.ScaleTransform(scale, scale);
                // Adds 8 units of margin at the left and top; with the same 8 left over at the
                // right and bottom, this uses the extra 16 added to the bitmap size.
                g.TranslateTransform(8, 8);
                Render(g, receipt, width, true);
            }
            // The real dpi is stamped on afterwards so the image reports its true physical size.
            // The caller owns the returned bitmap and must dispose it.
            bmp.SetResolution(dpi, dpi);
            return bmp;
        }

        /// <summary>
        /// Renders the receipt. If <paramref name="draw"/> is false nothing is drawn and the
        /// required height (in hundredths of an inch, i.e. printer units) is returned.
        /// </summary>
        public static float Render(Graphics g, ReceiptData d, float width, bool draw)
        {
            // Both passes must run the same steps in the same order, because the height from the
            // measuring pass sizes the paper for the drawing pass. The caller sets PageUnit first;
            // this method only sets the rendering hints.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (Font titleFont = PosTheme.Font(13f, FontStyle.Bold))
            using (Font smallFont = PosTheme.Font(8f, FontStyle.Regular))
            using (Font fNormal = PosTheme.Font(8.5f, FontStyle.Regular))
            using (Font f = PosTheme.Font(8.5f, FontStyle.Bold))
            using (Font hFont = PosTheme.Font(7f, FontStyle.Regular))
            using (Font footFont = PosTheme.Font(6f, FontStyle.Regular))
            using (Font tableFont = PosTheme.Font(18f, FontStyle.Bold))
            using (Font totalFont = PosTheme.Font(12f, FontStyle.Bold))
            {
                // The cursor starts at 0; every section below advances it, and its final value is
                // the returned height.
                ReceiptWriter w = new ReceiptWriter(g, width, draw);

                // The copy label set by PrintTo comes first, above the shop name.
                if (!string.IsNullOrEmpty(d.CopyTitle))
                {
                    w.Text(d.CopyTitle, f, StringAlignment.Center);
                }
                // An empty shop name falls back to a fixed title.
                w.Text(string.IsNullOrEmpty(d.ShopName) ? "فاکتور فروش" : d.ShopName, titleFont, StringAlignment.Center);
                if (!string.IsNullOrEmpty(d.ShopSubTitle))
                {
                    w.Text(d.ShopSubTitle, smallFont, StringAlignment.Center);
                }
                w.Space(4);

                // The table number is shown in a black rounded box with white text.
                w.InvertedBox(Persian.TableText(d.TableNumber), tableFont);
                w.Space(6);

                w.TwoColumns("شماره فاکتور: " + Persian.Number(d.DocumentNumber), Persian.Date(d.DateTime) + "  " + Persian.Time(d.DateTime), f, fNormal);
                w.DashedLine();

                // item table, auto-fit: "شرح کالا" gets the remaining width and the rest are sized to their content
                string[] headers = { "شرح کالا", "تعداد", "فی", "مبلغ" };
                // Cells per line, all as formatted strings: name, quantity, unit price, line
                // total.
                List<string[]> rows = d.Lines.Select(l => new[] { l.Name, Persian.Quantity(l.Quantity), Persian.Money(l.UnitPrice), Persian.Money(l.Total) }).ToList();
                // Returns the formatted per-line discount, or null when the line has none.
                Func<int, string> discountOf = i => d.Lines[i].Discount > 0 ? "−" + Persian.Money(d.Lines[i].Discount) : null;
                float[] widths = new float[4];
                // Columns 1 to 3 take the widest of their bold header and their normal-weight
                // cells, plus 6; with no lines only the headers count.
                for (int i = 1; i < 4; i++)
                {
                    widths[i] = Math.Max(w.Width(headers[i], f), rows.Count == 0 ? 0 : rows.Max(x => w.Width(x[i], fNormal))) + 6;
                }
                // The name column gets whatever width is left, which can be small or negative.
                widths[0] = width - widths[1] - widths[2] - widths[3];
                // Example: at width 283.46 the threshold is 85.04. Figure columns summing to 180
                // leave 103.46 for names and keep the table layout, while 210 leave 73.46 and
                // switch to the stacked layout.
                if (widths[0] >= width * 0.3f)
                {
                    w.Row(headers, widths, f, true);
                    w.SolidLine();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        // A line's discount, if any, follows on its own small row.
                        w.Row(rows[i], widths, fNormal, false);
                        if (discountOf(i) != null)
                        {
                            w.TwoColumns("تخفیف کالا", discountOf(i), hFont, hFont);
                        }
                    }
                }
                else
                {
                    // too wide to fit: name on its own line, figures on the next
                    w.TwoColumns("شرح کالا", "مبلغ", f, f);
                    w.SolidLine();
                    for (int i = 0; i < rows.Count; i++)
                    {
                        string[] cells = rows[i];
                        w.Text(cells[0], f, StringAlignment.Near);
                        // Quantity and unit price share one side of the line, the line total takes
                        // the other.
                        w.TwoColumns(cells[1] + " × " + cells[2], cells[3], fNormal, fNormal);
                        if (discountOf(i) != null)
                        {
                            w.TwoColumns("تخفیف کالا", discountOf(i), hFont, hFont);
                        }
                        w.Space(2);
                    }
                }
                w.DashedLine();

                // The subtotal always prints. Product discount, invoice discount and tax lines
                // print only when above zero, and the combined discount line only when both
                // discount kinds are present.
                w.TwoColumns("جمع کل:", Persian.Money(d.SubTotal), fNormal, fNormal);
                if (d.ProductDiscount > 0)
                {
                    w.TwoColumns("تخفیف کالاها:", Persian.Money(d.ProductDiscount), fNormal, fNormal);
                }
                if (d.InvoiceDiscount > 0)
                {
                    w.TwoColumns("تخفیف کل فاکتور:", Persian.Money(d.InvoiceDiscount), fNormal, fNormal);
                }
                if (d.ProductDiscount > 0 && d.InvoiceDiscount > 0)
                {
                    w.TwoColumns("جمع تخفیف:", Persian.Money(d.Discount), f, f);
                }
                if (d.Tax > 0)
                {
                    w.TwoColumns("مالیات و عوارض:", Persian.Money(d.Tax), fNormal, fNormal);
                }
                w.Space(2);

                // The payable amount and the currency unit go in the bordered box.
                w.TotalBox("مبلغ قابل پرداخت:", Persian.Money(d.Payable) + " " + d.CurrencyUnit, totalFont);
                w.Space(6);
                // payment breakdown
                if (d.Payments != null && (d.Payments.Count > 0 || d.Unpaid > 0))
                {
                    // The payment block appears only when Payments is not null and either has
                    // entries or an unpaid amount remains; each payment is labelled as cash or as
                    // card with its title.
                    foreach (PosPayment pay in d.Payments)
                    {
                        w.TwoColumns(pay.IsCash ? "نقد:" : "کارت (" + pay.Title + "):", Persian.Money(pay.Amount), fNormal, fNormal);
                    }
                    if (d.Unpaid > 0)
                    {
                        w.TwoColumns("مانده (نسیه):", Persian.Money(d.Unpaid), f, f);
                    }
                    w.DashedLine();
                    w.Space(4);
                }

                if (!string.IsNullOrEmpty(d.ShopAddress))
                {
                    w.Text(d.ShopAddress, hFont, StringAlignment.Center);
                }
                if (!string.IsNullOrEmpty(d.ShopTel))
                {
                    // The phone number is drawn left to right beside a right-to-left label.
                    w.LabelAndLtrValue("تلفن:", Persian.Digits(d.ShopTel), hFont);
                }
                // An empty footer message falls back to a fixed closing line.
                w.Text(string.IsNullOrEmpty(d.FooterMessage) ? "نوش جان!" : d.FooterMessage, smallFont, StringAlignment.Center);
                w.Space(4);
                // Each credit line is printed centred in the smallest font.
                foreach (string line in clsPrintCredit.Lines)
                {
                    w.Text(line, footFont, StringAlignment.Center);
                }
                w.Space(10);
                // Includes the 10 units of space added last, so the page keeps a bottom margin.
                return w.Y;
            }
        }

        /// <summary>Small helper that draws text/lines at the current Y and advances it.</summary>
        private class ReceiptWriter
        {
            /// <summary>
            /// Every public method measures its content and advances Y by the same amount whether
            /// _draw is true or false; only the painting depends on _draw.
            /// </summary>
            private readonly Graphics _g;
            private readonly float _w;
            private readonly bool _draw;
            public float Y { get; private set; }

            public ReceiptWriter(Graphics g, float width, bool draw) { _g = g; _w = width; _draw = draw; }

            private static StringFormat Format(StringAlignment align)
            {
                // Every format is right-to-left with top line alignment; the caller owns and
                // disposes the returned object.
                return new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = align, LineAlignment = StringAlignment.Near };
            }

            public void Space(float h) { Y += h; }

            public void Text(string text, Font font, StringAlignment align)
            {
                using (StringFormat fmt = Format(align))
                {
                    // Measured with wrapping at the column width, so long text spans several lines
                    // and Y grows by the full wrapped height.
                    SizeF size = _g.MeasureString(text, font, (int)_w, fmt);
                    if (_draw)
                    {
                        // One extra unit of height keeps the last line from being clipped.
                        _g.DrawString(text, font, Brushes.Black, new RectangleF(0, Y, _w, size.Height + 1), fmt);
                    }
                    Y += size.Height;
                }
            }

            public float Width(string text, Font font)
            {
                using (StringFormat fmt = Format(StringAlignment.Near))
                {
                    // Measures an unbounded single line, without wrapping; used for fit checks and
                    // column sizing.
                    SizeF size = _g.MeasureString(text, font, PointF.Empty, fmt);
                    return size.Width;
                }
            }

            /// <summary>
            /// One centred line of a right-to-left label followed by a left-to-right value.
            /// </summary>
            public void LabelAndLtrValue(string label, string value, Font font)
            {
                using (StringFormat rtl = Format(StringAlignment.Near))
                using (StringFormat ltr = new StringFormat())
                {
                    // The label width includes a 4-unit gap.
                    float labelW = Width(label, font) + 4;
                    // The value is measured with a default left-to-right format so its characters
                    // keep their order.
                    float valueW = _g.MeasureString(value, font, PointF.Empty, ltr).Width;
                    float lineH = _g.MeasureString(label, font).Height;
                    // Label and value are centred as one block, with the value left of the label;
                    // x stays at 0 when they are wider than the column. Example: width 283, label
                    // 30 and value 80 give x 86.5, so the value starts at 86.5 and the label at
                    // 166.5.
                    float x = Math.Max(0, (_w - labelW - valueW) / 2);
                    if (_draw)
                    {
                        _g.DrawString(label, font, Brushes.Black, new RectangleF(x + valueW, Y, labelW, lineH), rtl);
                        _g.DrawString(value, font, Brushes.Black, new RectangleF(x, Y, valueW + 2, lineH), ltr);
                    }
                    Y += lineH;
                }
            }

            /// <summary>Right aligned and left aligned text on the same line; stacks them if it does not fit.</summary>
            public void TwoColumns(string right, string left, Font fRight, Font fLeft)
            {
                float rightW = Width(right, fRight);
                float leftW = Width(left, fLeft);
                // If both texts plus an 8-unit gap do not fit on one line, the right text takes
                // one line and the left text the next, aligned to opposite sides.
                if (rightW + leftW + 8 > _w)
                {
                    Text(right, fRight, StringAlignment.Near);
                    Text(left, fLeft, StringAlignment.Far);
                    Y += 1;
                    return;
                }
                using (StringFormat rtl = Format(StringAlignment.Near))
                using (StringFormat far = Format(StringAlignment.Far))
                {
                    // On one line, both texts are drawn across the full width with opposite
                    // alignments, and the line is as tall as the taller text.
                    float h = Math.Max(_g.MeasureString(right, fRight).Height, _g.MeasureString(left, fLeft).Height);
                    if (_draw)
                    {
                        _g.DrawString(right, fRight, Brushes.Black, new RectangleF(0, Y, _w, h), rtl);
                        _g.DrawString(left, fLeft, Brushes.Black, new RectangleF(0, Y, _w, h), far);
                    }
                    Y += h + 1;
                }
            }

            /// <summary>Draws one row of a table, cells aligned per column (column 0 is the rightmost one).</summary>
            public void Row(string[] cells, float[] widths, Font font, bool header)
            {
                float rowH = 0;
                using (StringFormat rtl = Format(StringAlignment.Near))
                using (StringFormat center = Format(StringAlignment.Center))
                using (StringFormat far = Format(StringAlignment.Far))
                {
                    // The name column aligns to the start, quantity and unit price are centred,
                    // and the total aligns to the far side; these arrays set the limit of four
                    // cells.
                    StringFormat[] formats = { rtl, center, center, far };
                    for (int i = 0; i < cells.Length; i++)
                    {
                        // Row height is the tallest cell when each is wrapped to its own column
                        // width.
                        rowH = Math.Max(rowH, _g.MeasureString(cells[i], font, (int)widths[i], formats[i]).Height);
                    }
                    if (_draw)
                    {
                        // Header rows get a light grey band behind the text.
                        if (header)
                        {
                            using (var b = new SolidBrush(Color.FromArgb(225, 225, 225)))
                            {
                                _g.FillRectangle(b, 0, Y, _w, rowH);
                            }
                        }
                        // Column 0 is placed at the right edge and each following column to its
                        // left.
                        float right = _w;
                        for (int i = 0; i < cells.Length; i++)
                        {
                            float cellW = widths[i];
                            _g.DrawString(cells[i], font, Brushes.Black, new RectangleF(right - cellW, Y, cellW, rowH), formats[i]);
                            right -= cellW;
                        }
                    }
                    Y += rowH + 2;
                }
            }

            public void DashedLine()
            {
                // Leaves 3 units above the dashed rule and 4 below it.
                Y += 3;
                if (_draw)
                {
                    using (Pen pen = new Pen(Color.Black, 1f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                    {
                        _g.DrawLine(pen, 0, Y, _w, Y);
                    }
                }
                Y += 4;
            }

            public void SolidLine()
            {
                if (_draw)
                {
                    using (Pen pen = new Pen(Color.Black, 1f))
                    {
                        _g.DrawLine(pen, 0, Y, _w, Y);
                    }
                }
                // The solid rule sits at the current Y, with 3 units below it.
                Y += 3;
            }

            public void InvertedBox(string text, Font font)
            {
                using (StringFormat fmt = Format(StringAlignment.Center))
                {
                    fmt.LineAlignment = StringAlignment.Center;
                    // The box is the text height plus 8 tall and the text width plus 50 wide,
                    // capped at the column width and centred horizontally.
                    float h = _g.MeasureString(text, font).Height + 8;
                    float boxWidth = Math.Min(_w, _g.MeasureString(text, font).Width + 50);
                    RectangleF r = new RectangleF((_w - boxWidth) / 2, Y, boxWidth, h);
                    if (_draw)
                    {
                        using (System.Drawing.Drawing2D.GraphicsPath path = PosTheme.RoundRect(r, 8))
                        {
                            _g.FillPath(Brushes.Black, path);
                        }
                        _g.DrawString(text, font, Brushes.White, r, fmt);
                    }
                    Y += h;
                }
            }

            /// <summary>
            /// The final amount box: bordered "label ... amount", with the label before
            /// (right, RTL) the amount, vertically centred.
            /// </summary>
            public void TotalBox(string label, string amount, Font font)
            {
                using (StringFormat near = Format(StringAlignment.Near))
                using (StringFormat far = Format(StringAlignment.Far))
                using (StringFormat center = Format(StringAlignment.Center))
                using (Font labelFont = new Font(font.FontFamily, font.Size * 0.75f, FontStyle.Bold))
                {
                    near.LineAlignment = far.LineAlignment = center.LineAlignment = StringAlignment.Center;

                    // label, then the amount on the next line, both centred; width permitting, both share one line
                    float amountH = _g.MeasureString(amount, font).Height;
                    float labelHeight = _g.MeasureString(label, labelFont).Height;
                    // Stacks the label over the amount when both plus a 20-unit gap do not fit in
                    // the width; the box then grows to hold both lines.
                    bool stack = Width(label, labelFont) + Width(amount, font) + 20 > _w;
                    float boxH = stack ? labelHeight + amountH + 8 : amountH + 8;
                    RectangleF box = new RectangleF(0, Y, _w, boxH);
                    if (_draw)
                    {
                        using (Pen pen = new Pen(Color.Black, 2f))
                        {
                            // The 2-unit border is inset one unit horizontally on each side.
                            _g.DrawRectangle(pen, box.X + 1, box.Y, box.Width - 2, box.Height);
                        }
                        // The text area is 6 units in from each side of the box.
                        RectangleF inner = RectangleF.Inflate(box, -6, 0);
                        if (stack)
                        {
                            _g.DrawString(label, labelFont, Brushes.Black, new RectangleF(inner.X, box.Y + 4, inner.Width, labelHeight), center);
                            _g.DrawString(amount, font, Brushes.Black, new RectangleF(inner.X, box.Y + 4 + labelHeight, inner.Width, amountH), center);
                        }
                        else
                        {
                            _g.DrawString(label, labelFont, Brushes.Black, inner, near);
                            _g.DrawString(amount, font, Brushes.Black, inner, far);
                        }
                    }
                    Y += boxH;
                }
            }
        }
    }
}
