/*
 * Prints prize-wheel vouchers and paged spin reports with System.Drawing.Printing, sending them
 * either straight to the printer or to a maximized preview dialog. PrintVoucher and PrintReport
 * each build a PrintDocument, attach a PrintPage handler that draws right-to-left Tahoma text, and
 * pass it to Run, which shows any printing error in a warning box. The voucher is one page. The
 * report keeps its row cursor and page counter in captured locals that BeginPrint resets. Dates
 * and digits are converted by the WheelDb helpers before they are drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BellaVan.Wheel
{
    public static class WheelPrint
    {
        /// <summary>
        /// Reads the store name and falls back to an empty string if that read throws, so a failing
        /// option lookup drops only the shop header line instead of aborting the whole page.
        /// </summary>
        private static string ShopName()
        {
            try { return clsOption.StoreName; }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// Right-to-left format with ellipsis trimming. NoWrap is added unless wrap is true, so
        /// report cells stay on one line while voucher text can wrap. Callers dispose the result
        /// through using.
        /// </summary>
        private static StringFormat Rtl(StringAlignment h, StringAlignment v = StringAlignment.Near, bool wrap = false)
        {
            var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft | (wrap ? 0 : StringFormatFlags.NoWrap));
            sf.Alignment = h; sf.LineAlignment = v; sf.Trimming = StringTrimming.EllipsisCharacter;
            return sf;
        }

        /// <summary>
        /// Run blocks until printing or preview finishes. The handler captures spin, so every
        /// render of the document redraws the same voucher.
        /// </summary>
        public static void PrintVoucher(WheelSpin spin, bool preview, IWin32Window owner)
        {
            var doc = new PrintDocument();
            doc.DocumentName = "برگه جایزه گردونه";
            doc.PrintPage += (s, e) => DrawVoucher(e, spin);
            Run(doc, preview, owner);
        }

        /// <summary>
        /// Lays the voucher out top to bottom. Each block advances y by its own height plus a small
        /// gap, so the blocks below move up when an optional line is skipped.
        /// </summary>
        private static void DrawVoucher(PrintPageEventArgs e, WheelSpin spin)
        {
            var g = e.Graphics;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            const float voucherW = 300f;
            float pageW = e.PageBounds.Width;
            // Pages 360 units wide or narrower, such as receipt rolls, use the full margin area.
            // Wider pages get a centred 300-wide column starting at y 40. For example, an 850-wide
            // page gives x = (850 - 300) / 2 = 275.
            float x = pageW <= 360f ? e.MarginBounds.Left : (pageW - voucherW) / 2f;
            float width = pageW <= 360f ? e.MarginBounds.Width : voucherW;
            float y = pageW <= 360f ? e.MarginBounds.Top : 40f;
            using (var fh = new Font("Tahoma", 13f, FontStyle.Bold))
            using (var fi = new Font("Tahoma", 9f))
            using (var fb = new Font("Tahoma", 11f, FontStyle.Bold))
            using (var fp = new Font("Tahoma", 18f, FontStyle.Bold))
            using (var fs = new Font("Tahoma", 9f, FontStyle.Regular))
            using (var fr = new Font("Tahoma", 10f, FontStyle.Bold))
            using (var dash = new Pen(Color.Black, 1f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            using (var solid = new Pen(Color.Black, 2f))
            using (var ctr = Rtl(StringAlignment.Center, StringAlignment.Center, true))
            using (var lft = Rtl(StringAlignment.Near, StringAlignment.Near, true))
            {
                // Keeps the starting y so the wide-page frame at the end can span exactly the
                // height that was drawn.
                float top = y;
                string shop = ShopName();
                if (!string.IsNullOrWhiteSpace(shop))
                {
                    g.DrawString(shop, fh, Brushes.Black, new RectangleF(x, y, width, 26f), ctr);
                    y += 28f;
                }
                g.DrawString("برگه جایزه گردونه شانس", fb, Brushes.Black, new RectangleF(x, y, width, 24f), ctr);
                y += 28f;
                g.DrawLine(dash, x, y, x + width, y);
                y += 8f;

                g.DrawString("گردونه: " + spin.WheelTitle, fi, Brushes.Black, new RectangleF(x, y, width, 20f), lft); y += 22f;
                g.DrawString("تاریخ: " + WheelDb.Shamsi(spin.Date) + "   ساعت: " + WheelDb.PersianDigits(spin.Date.ToString("HH:mm")), fi, Brushes.Black, new RectangleF(x, y, width, 20f), lft); y += 22f;
                // The name and mobile lines are drawn only when present. Leaving one out shifts
                // everything below it up by 22.
                if (!string.IsNullOrEmpty(spin.Person))
                {
                    g.DrawString("نام: " + spin.Person, fi, Brushes.Black, new RectangleF(x, y, width, 20f), lft); y += 22f;
                }
                if (!string.IsNullOrEmpty(spin.Mobile))
                {
                    g.DrawString("موبایل: " + WheelDb.PersianDigits(spin.Mobile), fi, Brushes.Black, new RectangleF(x, y, width, 20f), lft); y += 22f;
                }
                y += 4f;

                // validity window of the prize
                string validity = ValidityText(spin);
                g.DrawString(validity, fr, Brushes.Black, new RectangleF(x, y, width, 40f), ctr); y += 44f;

                // the prize itself, large inside a box
                g.DrawString("جایزه شما", fi, Brushes.Black, new RectangleF(x, y, width, 20f), ctr); y += 22f;
                // The prize box is inset 6 on each side and is 64 tall. After it, y advances by
                // 74, which leaves a 10-unit gap.
                var box = new RectangleF(x + 6f, y, width - 12f, 64f);
                g.DrawRectangle(solid, box.X, box.Y, box.Width, box.Height);
                g.DrawString(spin.Result, fp, Brushes.Black, box, ctr); y += 74f;

                g.DrawString("شماره برگه: " + WheelDb.PersianDigits(spin.Id.ToString()), fb, Brushes.Black, new RectangleF(x, y, width, 24f), ctr); y += 28f;
                g.DrawString("لطفاً این برگه را هنگام مراجعه برای دریافت جایزه به فروشگاه ارائه دهید.", fs, Brushes.Black, new RectangleF(x, y, width, 40f), ctr); y += 44f;
                g.DrawLine(dash, x, y, x + width, y);
                y += 4f;

                // The value returned by clsPrintCredit.Draw is added to y, so the frame drawn
                // below also encloses that block.
                y += clsPrintCredit.Draw(g, new RectangleF(x, y, width, 0), true);

                // soft frame around the voucher (wide pages only)
                if (pageW > 360f) g.DrawRectangle(Pens.Gray, x - 8f, top - 8f, width + 16f, y - top + 16f);
            }
            // A voucher always fits on one page.
            e.HasMorePages = false;
        }

        // human readable validity sentence
        public static string ValidityText(WheelSpin spin)
        {
            // With no ValidTo the prize is unlimited, and ValidFrom is ignored.
            if (!spin.ValidTo.HasValue)
                return "این جایزه بدون محدودیت زمانی معتبر است.";
            // Day counts compare calendar dates only. A spin at 23:50 on the 1st with ValidTo at
            // 00:10 on the 4th gives 3 days. A ValidTo before the spin date gives a negative
            // count.
            int toDays = (int)(spin.ValidTo.Value.Date - spin.Date.Date).TotalDays;
            string d2 = "(تا تاریخ " + WheelDb.Shamsi(spin.ValidTo.Value) + ")";
            // The start-date wording is used only when ValidFrom falls on a later day than the
            // spin. A ValidFrom on or before the spin day falls through to the shorter sentence.
            if (spin.ValidFrom.HasValue && spin.ValidFrom.Value.Date > spin.Date.Date)
            {
                int fromDays = (int)(spin.ValidFrom.Value.Date - spin.Date.Date).TotalDays;
                return "این جایزه از " + WheelDb.PersianDigits(fromDays.ToString()) + " روز بعد (" +
                       WheelDb.Shamsi(spin.ValidFrom.Value) + ") تا " + WheelDb.PersianDigits(toDays.ToString()) + " روز بعد " + d2 + " معتبر است.";
            }
            return "این جایزه تا " + WheelDb.PersianDigits(toDays.ToString()) + " روز " + d2 + " معتبر است.";
        }

        // ---------------------------------------------------------------- report

        public static void PrintReport(string title, string subtitle, IList<WheelSpin> rows, bool preview, IWin32Window owner)
        {
            var doc = new PrintDocument();
            doc.DocumentName = "گزارش گردونه شانس";
            doc.DefaultPageSettings.Landscape = false;
            int index = 0, page = 0;
            // A preview renders the document, and printing from that preview runs it again.
            // Without this reset, the second run would begin past the last row and print only
            // headers.
            doc.BeginPrint += (s, e) => { index = 0; page = 0; };
            clsPrintCredit.Attach(doc);
            // The page counter is pre-incremented, so the first page is numbered 1. The index is
            // passed by ref so each page continues from where the previous one stopped.
            doc.PrintPage += (s, e) => DrawReportPage(e, title, subtitle, rows, ref index, ++page);
            Run(doc, preview, owner);
        }

        private static void DrawReportPage(PrintPageEventArgs e, string title, string subtitle, IList<WheelSpin> rows, ref int index, int page)
        {
            var g = e.Graphics;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            var area = e.MarginBounds;

            // The column fractions sum to 1.00 of the margin width. Their order matches both hdr
            // and the cells array built for each row.
            float[] w = { 0.06f, 0.12f, 0.07f, 0.13f, 0.14f, 0.16f, 0.17f, 0.15f };
            string[] hdr = { "ردیف", "تاریخ", "ساعت", "گردونه", "نام", "موبایل", "نتیجه", "اعتبار تا" };
            var widths = new float[w.Length];
            for (int i = 0; i < w.Length; i++) widths[i] = area.Width * w[i];

            using (var ft = new Font("Tahoma", 14f, FontStyle.Bold))
            using (var fi = new Font("Tahoma", 9f))
            using (var fh = new Font("Tahoma", 9f, FontStyle.Bold))
            using (var fc = new Font("Tahoma", 9f))
            using (var ctr = Rtl(StringAlignment.Center, StringAlignment.Center, false))
            using (var lft = Rtl(StringAlignment.Near, StringAlignment.Center, false))
            using (var line = new Pen(Color.Gray, 1f))
            using (var head = new SolidBrush(Color.FromArgb(230, 232, 238)))
            {
                float y = area.Top;
                string shop = ShopName();
                // The shop name and its separator are prefixed only when a name exists.
                g.DrawString((string.IsNullOrWhiteSpace(shop) ? "" : shop + " - ") + title, ft, Brushes.Black, new RectangleF(area.Left, y, area.Width, 28f), ctr);
                y += 30f;
                g.DrawString(subtitle, fi, Brushes.Black, new RectangleF(area.Left, y, area.Width, 20f), ctr);
                y += 26f;

                g.FillRectangle(head, area.Left, y, area.Width, 24f);
                // Columns are placed from the right edge leftward, so column 0 ends up rightmost,
                // as right-to-left reading expects.
                float rx = area.Right;
                for (int i = 0; i < hdr.Length; i++)
                {
                    rx -= widths[i];
                    g.DrawString(hdr[i], fh, Brushes.Black, new RectangleF(rx, y, widths[i], 24f), ctr);
                }
                y += 24f;

                // A row is drawn only if its bottom stays at least 20 above the bottom margin,
                // which keeps it clear of the footer drawn at Bottom - 16.
                while (index < rows.Count && y + 24f <= area.Bottom - 20f)
                {
                    var r = rows[index];
                    // Row numbers come from the shared index, so numbering continues across pages.
                    // A null Mobile becomes an empty string before the digit conversion.
                    string[] cells =
                    {
                        WheelDb.PersianDigits((index + 1).ToString()),
                        WheelDb.Shamsi(r.Date),
                        WheelDb.PersianDigits(r.Date.ToString("HH:mm")),
                        r.WheelTitle, r.Person,
                        WheelDb.PersianDigits(r.Mobile ?? ""),
                        r.Result,
                        r.ValidTo.HasValue ? WheelDb.Shamsi(r.ValidTo.Value) : "بدون محدودیت"
                    };
                    rx = area.Right;
                    for (int i = 0; i < cells.Length; i++)
                    {
                        rx -= widths[i];
                        // Each cell is inset by 2 on both sides. The first three columns are
                        // centred, and the others use Near, which puts them against the right edge
                        // under right-to-left direction.
                        g.DrawString(cells[i], fc, Brushes.Black, new RectangleF(rx + 2, y, widths[i] - 4, 24f), (i == 0 || i == 1 || i == 2) ? ctr : lft);
                    }
                    y += 24f;
                    g.DrawLine(line, area.Left, y, area.Right, y);
                    index++;
                }

                // The footer shows the current page number and the total row count, not the number
                // of rows on this page.
                g.DrawString("صفحه " + WheelDb.PersianDigits(page.ToString()) + "   |   تعداد: " + WheelDb.PersianDigits(rows.Count.ToString()),
                    fi, Brushes.Black, new RectangleF(area.Left, area.Bottom - 16f, area.Width, 16f), ctr);
            }
            // More pages are requested while rows remain. An empty list yields a single page with
            // only the title, the header and the footer.
            e.HasMorePages = index < rows.Count;
        }

        /// <summary>
        /// Any exception from previewing or printing is caught and reported in a warning box
        /// instead of reaching the caller.
        /// </summary>
        private static void Run(PrintDocument doc, bool preview, IWin32Window owner)
        {
            try
            {
                if (preview)
                {
                    using (var pv = new PrintPreviewDialog())
                    {
                        pv.Document = doc;
                        pv.WindowState = FormWindowState.Maximized;
                        pv.RightToLeft = RightToLeft.No;
                        pv.ShowDialog(owner);
                    }
                }
                else
                    doc.Print();
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("چاپ ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
