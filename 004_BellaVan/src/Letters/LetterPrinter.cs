using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;

namespace BellaVan.Letters
{
    /// <summary>
    /// Prints a rendered letter so that every element lands where it is placed in the designer.
    /// Each page is rendered onto a metafile of the page's own size and painted 1:1, shifted back
    /// by the printer's hard margins and moved by the user's print offset.
    /// </summary>
    internal static class LetterPrinter
    {
        // millimetres per 1/100 inch
        private const float MmPerHundredth = 0.254f;

        /// <summary>
        /// Print the resolved Stimulsoft report titled <paramref name="title"/>, sending it directly to
        /// the chosen printer. Returns false when nothing was chosen, when the document has no
        /// pages, or when printing failed.
        /// </summary>
        public static bool Print(IWin32Window owner, StiReport report, string title, LetterPrintSetup setup)
        {
            // An empty report returns before any dialog opens, so the user is never asked to print
            // nothing.
            if (report.RenderedPages.Count == 0)
                return false;

            // With no setup passed in, the saved one is loaded on every call, so a change made in
            // the setup form applies to the next print.
            LetterPrintSetup s = setup ?? LetterPrintSetup.Load();

            using (PrintDocument doc = new PrintDocument())
            {
                doc.DocumentName = title;

                // The saved printer goes in before the dialog opens, so the dialog starts on that
                // device.
                s.Apply(doc.PrinterSettings);

                // Show the standard Windows print dialog with the rendered page range.
                doc.PrinterSettings.MinimumPage = 1;
                // The dialog's page range is limited to the rendered pages, and it defaults to all
                // of them.
                doc.PrinterSettings.MaximumPage = report.RenderedPages.Count;
                doc.PrinterSettings.FromPage = 1;
                doc.PrinterSettings.ToPage = report.RenderedPages.Count;

                PrintDialog dialog = new PrintDialog
                {
                    Document = doc,
                    AllowSomePages = true,
                    AllowSelection = false,
                    UseEXDialog = true
                };

                using (dialog)
                {
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                        return false;
                }

                // Remember the printer the letter was sent to so the next preview/print
                // opens the settings screen with the right device selected.
                if (!string.Equals(s.Printer, doc.PrinterSettings.PrinterName, StringComparison.Ordinal))
                {
                    // Saved only when the chosen printer differs, so a plain print does not
                    // rewrite the settings.
                    s.Printer = doc.PrinterSettings.PrinterName;
                    s.Save();
                }

                int first = 0;
                int last = report.RenderedPages.Count - 1;

                // The dialog's page numbers start at 1 and the indexes here start at 0. Example:
                // pages 2 to 3 give first = 1 and last = 2. The values are clamped to the rendered
                // pages.
                if (doc.PrinterSettings.PrintRange == PrintRange.SomePages)
                {
                    first = Math.Max(0, doc.PrinterSettings.FromPage - 1);
                    last = Math.Min(report.RenderedPages.Count - 1, doc.PrinterSettings.ToPage - 1);
                }

                // Both handlers share this counter. QueryPageSettings runs before each PrintPage,
                // so the paper is chosen for the page about to be drawn. Math.Min keeps the index
                // in range.
                int next = first;

                doc.QueryPageSettings += delegate(object o, QueryPageSettingsEventArgs e)
                {
                    // Exactly the paper size the page asks for.
                    SetPaper(e.PageSettings, doc.PrinterSettings,
                        report.RenderedPages[Math.Min(next, report.RenderedPages.Count - 1)]);
                };

                doc.PrintPage += delegate(object o, PrintPageEventArgs e)
                {
                    DrawPage(e.Graphics, e.PageSettings.HardMarginX, e.PageSettings.HardMarginY,
                        report, Math.Min(next, report.RenderedPages.Count - 1), s);

                    // Example: with first = 0 and last = 2, pages 0, 1 and 2 are drawn. After the
                    // third page next is 3, and printing stops.
                    next++;
                    e.HasMorePages = next <= last;
                };

                // Any exception from the driver is logged and shown, and the method returns false.
                // True means only that Print returned without throwing.
                try
                {
                    doc.Print();
                    return true;
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ دقیق نامه: " + title);
                    AppMessageBox.Show(owner, "چاپ انجام نشد.\n" + ex.Message, title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// Give the page the paper the rendered letter asks for: a standard paper of the printer
        /// within 6 hundredths of an inch of the page's sides, otherwise a custom paper of the
        /// page's exact size, in the page's orientation and without margins.
        /// </summary>
        private static void SetPaper(PageSettings ps, PrinterSettings printer, StiPage page)
        {
            bool landscape = page.Orientation == StiPageOrientation.Landscape;

            // page size in 1/100 inch
            int w = (int)Math.Round(page.PageWidth / MmPerHundredth);
            int h = (int)Math.Round(page.PageHeight / MmPerHundredth);

            // The sizes are matched in portrait order because the paper list is compared that way,
            // and orientation is set separately. Example: an A4 page of 210 × 297 mm gives 827 and
            // 1169, whichever way it is turned.
            int minSide = Math.Min(w, h);
            int maxSide = Math.Max(w, h);

            PaperSize chosen = null;

            try
            {
                // A tolerance of 6 hundredths is about 1.5 mm. Custom entries are skipped, so a
                // driver's custom size never stands in for a named paper.
                chosen = System.Linq.Enumerable.FirstOrDefault(
                    System.Linq.Enumerable.Cast<PaperSize>(printer.PaperSizes),
                    p => p.Kind != PaperKind.Custom
                         && Math.Abs(p.Width - minSide) <= 6
                         && Math.Abs(p.Height - maxSide) <= 6);
            }
            catch (Exception)
            {
                // driver listing unavailable: fall through to the exact paper below
            }

            // With no match, or no paper list, a custom paper of the exact page size is used.
            ps.PaperSize = chosen ?? new PaperSize("Letter paper", minSide, maxSide);
            ps.Landscape = landscape;
            // With zero margins, only the hard margins remain, and DrawPage compensates for those.
            ps.Margins = new Margins(0, 0, 0, 0);
        }

        // ------------------------------------------------------------------
        // Drawing
        // ------------------------------------------------------------------

        /// <summary>
        /// Draw one rendered report page onto a device graphics at the page's exact outer size,
        /// shifted by <paramref name="s"/>.OffsetX/OffsetY and compensated by the driver's
        /// hard margins.
        /// </summary>
        internal static void DrawPage(Graphics g, float hardX, float hardY, StiReport report, int index, LetterPrintSetup s)
        {
            StiPage page = report.RenderedPages[index];
            report.RenderedPages.GetPage(page);

            // These sizes are in hundredths of an inch, the default unit of a printer Graphics, so
            // the page is drawn 1:1. Example: 210 mm becomes 826.8.
            float width = (float)page.PageWidth / MmPerHundredth;
            float height = (float)page.PageHeight / MmPerHundredth;

            // Zoom is forced to 1 so the page paints at its natural size. The caller's zoom and
            // printing flag are restored in the finally block even if painting throws.
            double zoom = report.Info.Zoom;

            report.Info.Zoom = 1;
            report.IsPrinting = true;

            Metafile meta;

            try
            {
                // The screen device context is only the metafile's reference device. It is
                // released in finally before the probe is disposed.
                using (Graphics probe = Graphics.FromHwnd(IntPtr.Zero))
                {
                    IntPtr hdc = probe.GetHdc();

                    try
                    {
                        // The frame is given in pixels at 96 per inch. Example: 826.8 hundredths
                        // gives 793.7 px.
                        meta = new Metafile(hdc,
                            new RectangleF(0, 0, width / 100f * 96f, height / 100f * 96f),
                            MetafileFrameUnit.Pixel,
                            EmfType.EmfPlusDual);
                    }
                    finally
                    {
                        probe.ReleaseHdc(hdc);
                    }
                }

                using (Graphics mg = Graphics.FromImage(meta))
                {
                    page.IsPrinted = true;
                    page.Paint(mg);
                }
            }
            finally
            {
                report.Info.Zoom = zoom;
                report.IsPrinting = false;
            }

            using (meta)
            {
                // The printer origin is the corner of the printable area, so subtracting the hard
                // margin moves it to the paper edge. The offset in mm becomes hundredths, so 2 mm
                // is 7.87. PrintTest must shift by the same amount, in mm, or the test sheet would
                // not show what letters get.
                GraphicsState state = g.Save();

                // the page's corner lands at -hardX + offset; the metafile is drawn 1:1, never scaled.
                g.DrawImage(meta, new RectangleF(
                    -hardX + s.OffsetX / MmPerHundredth,
                    -hardY + s.OffsetY / MmPerHundredth,
                    width,
                    height));

                g.Restore(state);
            }
        }

        /// <summary>
        /// Print a one-page calibration sheet so the printer's offset can be measured against
        /// the rulings on the form itself instead of by eye.
        /// </summary>
        public static bool PrintTest(IWin32Window owner, LetterPrintSetup s)
        {
            using (PrintDocument doc = new PrintDocument { DocumentName = "چاپ آزمایشی نامه" })
            {
                s.Apply(doc.PrinterSettings);

                // This stops before anything is printed when the saved printer cannot be found.
                if (!doc.PrinterSettings.IsValid)
                {
                    AppMessageBox.Show(owner, "چاپگر پیدا نشد؛ چاپگر را انتخاب کنید.",
                        "چاپ آزمایشی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

                try
                {
                    // Reading the paper list can throw, and the sheet is laid out for A4 either
                    // way.
                    PaperSize a4 = System.Linq.Enumerable.FirstOrDefault(
                        System.Linq.Enumerable.Cast<PaperSize>(doc.PrinterSettings.PaperSizes),
                        p => p.Kind == PaperKind.A4);

                    if (a4 != null)
                        doc.DefaultPageSettings.PaperSize = a4;
                }
                catch (Exception)
                {
                    // the driver's default paper is used instead
                }

                clsPrintCredit.Attach(doc);

                doc.PrintPage += delegate(object o, PrintPageEventArgs e)
                {
                    Graphics g = e.Graphics;
                    GraphicsState state = g.Save();

                    // The sheet is drawn in millimetres, so hard margins in hundredths are
                    // multiplied by 0.254 here, where DrawPage divides the offset instead.
                    g.PageUnit = GraphicsUnit.Millimeter;

                    // on paper, move back by the hard margins and apply the user's offset
                    if (!doc.PrintController.IsPreview)
                    {
                        g.TranslateTransform(
                            -e.PageSettings.HardMarginX * MmPerHundredth + s.OffsetX,
                            -e.PageSettings.HardMarginY * MmPerHundredth + s.OffsetY);
                    }

                    // The sheet is always laid out as 210 × 297 mm, whatever paper is selected.
                    DrawTestSheet(g, 210f, 297f);

                    g.Restore(state);
                    e.HasMorePages = false;
                };

                try
                {
                    doc.Print();
                    return true;
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ آزمایشی نامه");
                    AppMessageBox.Show(owner, "چاپ انجام نشد.\n" + ex.Message, "چاپ آزمایشی",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
        }

        private static void DrawTestSheet(Graphics g, float width, float height)
        {
            using (Pen fine = new Pen(Color.Black, .15f))
            using (Pen thick = new Pen(Color.Black, .35f))
            using (Font small = new Font("Tahoma", 2.6f, FontStyle.Regular, GraphicsUnit.Millimeter))
            {
                // A tick every 5 mm runs from the edge: 4 mm long on whole centimetres, 2 mm
                // otherwise, and thick every 50 mm. Labels every 20 mm skip 0.
                for (int x = 0; x <= width; x += 5)
                {
                    float len = (x % 10 == 0) ? 4 : 2;
                    g.DrawLine(x % 50 == 0 ? thick : fine, x, 0, x, len);

                    if (x % 20 == 0 && x > 0)
                        g.DrawString(clsDigits.Convert(x.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                            small, Brushes.Black, x - 2, 4.5f);
                }

                for (int y = 0; y <= height; y += 5)
                {
                    float len = (y % 10 == 0) ? 4 : 2;
                    g.DrawLine(y % 50 == 0 ? thick : fine, 0, y, len, y);

                    if (y % 20 == 0 && y > 0)
                        g.DrawString(clsDigits.Convert(y.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                            small, Brushes.Black, 4.5f, y - 1.6f);
                }

                // crosses 20 mm in from each corner and one at the centre
                PointF[] anchors = {
                    new PointF(20, 20), new PointF(width - 20, 20),
                    new PointF(20, height - 20), new PointF(width - 20, height - 20),
                    new PointF(width / 2, height / 2)
                };

                // The labels are rounded with Math.Round, which rounds halves to even. On A4 the
                // centre cross (105, 148.5) is labelled 105 ، 148.
                foreach (PointF a in anchors)
                {
                    g.DrawLine(thick, a.X - 5, a.Y, a.X + 5, a.Y);
                    g.DrawLine(thick, a.X, a.Y - 5, a.X, a.Y + 5);
                    g.DrawString(clsDigits.Convert(Math.Round(a.X) + " ، " + Math.Round(a.Y)),
                        small, Brushes.Black, a.X + 1.5f, a.Y + 1.5f);
                }

                using (StringFormat right = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                    g.DrawString("برگه آزمایشی جای چاپ نامه: خط‌کش‌ها از لبه کاغذ است و ضربدرها ۲۰ میلی‌متر از گوشه‌ها. اگر نوشته‌ها روی فرم جابه‌جاست، «تنظیم جای چاپ» را عوض کنید.",
                        small, Brushes.Black, new RectangleF(30, 30, width - 60, 20), right);
            }
        }
    }
}
