/*
 * Builds and prints the installment schedule that is handed to the buyer to sign. PrintPlan loads
 * a plan by id. FromPlan flattens it into a Sheet of summary values plus one Line per installment
 * row. Print lays that Sheet out page by page through a PrintDocument, shown either in a maximized
 * preview or sent to a printer after the print dialog. The page handler shares a row cursor and a
 * page counter with Print, and both are reset on BeginPrint. Page one carries the store name, the
 * title and a two-column summary; every page repeats the table header, and the totals row, notes
 * and signature boxes follow the last installment row.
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
    /// <summary>چاپ جدول اقساط؛ جدولی که به خریدار داده می‌شود و بعد از چاپ امضا می‌شود.</summary>
    internal static class InstallmentPrint
    {
        /// <summary>
        /// Print reads only this object, so a caller can fill one directly instead of going through
        /// FromPlan. FromPlan never sets Draft, so it stays false there; a caller that sets it gets
        /// the draft marking added to the title.
        /// </summary>
        public sealed class Sheet
        {
            public long PlanNumber;
            public long InvoiceNumber;
            public DateTime PlanDate;
            /// <summary>
            /// When built by FromPlan, Total is the sum of the row amounts and Paid is the plan's
            /// paid total; with WithStatus the totals row shows Total minus Paid as the remainder.
            /// </summary>
            public decimal InvoiceAmount, PriorPaid, PrePayment, Principal, Interest, Total, Paid;
            public bool Draft;
            /// <summary>
            /// Switches the table between the six-column layout (paid amount and status) and the
            /// five-column layout (running balance).
            /// </summary>
            public bool WithStatus;
            public string Customer = "", Mobile = "", Method = "", Interval = "", Guarantee = "", Penalty = "";
            /// <summary>
            /// Label/value pairs appended to the first-page summary after its eight fixed rows, in
            /// list order.
            /// </summary>
            public List<KeyValuePair<string, string>> PersonFields = new List<KeyValuePair<string, string>>();
            public List<Line> Lines = new List<Line>();
        }

        public sealed class Line
        {
            public int No;
            public DateTime Due;
            /// <summary>
            /// Balance is what remains of the schedule total once this row is paid; FromPlan
            /// computes it as a running sum.
            /// </summary>
            public decimal Amount, Principal, Interest, Paid, Balance;
            public string Status = "";
        }

        /// <summary>تشریح جریمه برای چاپ.</summary>
        public static string PenaltyText(InstallmentPenalty mode, decimal value, int grace)
        {
            // The grace suffix is added only for a positive grace; it is appended to each of the
            // three recognized modes.
            string gracePart = grace > 0 ? " بعد از " + grace + " روز مهلت" : "";
            switch (mode)
            {
                case InstallmentPenalty.MonthlyPercent:
                    return "جریمه تأخیر " + InstallmentUi.NumberText(value) + "٪ ماهانه مبلغ معوق (روزشمار)" + gracePart;
                case InstallmentPenalty.DailyAmount:
                    return "جریمه تأخیر روزانه " + clsInstallment.Money(value) + " " + clsInstallment.UnitName + gracePart;
                case InstallmentPenalty.OncePercent:
                    return "جریمه تأخیر " + InstallmentUi.NumberText(value) + "٪ مبلغ قسط معوق" + gracePart;
                // Any other mode gives an empty string, and Print then leaves out the penalty note
                // because it skips a blank Penalty.
                default:
                    return "";
            }
        }

        /// <summary>
        /// A load failure is logged and shown as a warning, and nothing prints; a null plan returns
        /// silently with no message.
        /// </summary>
        public static void PrintPlan(long planId, bool preview)
        {
            InstallmentPlanInfo plan;
            try { plan = clsInstallment.LoadPlan(planId); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ جدول اقساط");
                AppMessageBox.Show("پرونده اقساط خوانده نشد: " + ex.Message, "چاپ جدول اقساط",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (plan == null) return;
            Print(FromPlan(plan), preview);
        }

        public static Sheet FromPlan(InstallmentPlanInfo plan)
        {
            // Row status is judged against the application's default input date, not read from the
            // clock here.
            var today = clsPublic.DefaultInputDate;
            // WithStatus turns true as soon as any row has a positive payment, so a plan with no
            // payments prints the balance layout.
            var sheet = new Sheet
            {
                PlanNumber = plan.PlanNumber,
                Customer = plan.CustomerName,
                Mobile = plan.CustomerMob,
                PersonFields = InstallmentPersonFields.For(plan.CustomerID),
                InvoiceNumber = plan.InvoiceNumber,
                PlanDate = plan.PlanDate,
                InvoiceAmount = plan.InvoiceAmount,
                PriorPaid = plan.PriorPaid,
                PrePayment = plan.PrePayment,
                Principal = plan.Principal,
                Interest = plan.TotalInterest,
                Total = plan.Rows.Sum(r => r.Amount),
                Paid = plan.PaidTotal,
                Method = plan.MethodText,
                Interval = plan.IntervalText,
                Guarantee = plan.Guarantee,
                Penalty = PenaltyText((InstallmentPenalty)plan.PenaltyMode, plan.PenaltyValue, plan.GraceDays),
                WithStatus = plan.Rows.Any(r => r.Paid > 0)
            };
            // The running balance starts at the total and subtracts each row in RowNo order. For
            // rows of 100, 100 and 100, the total is 300 and the balances are 200, 100 and 0.
            // Sorting by RowNo keeps the balances in schedule order whatever order the rows arrive
            // in.
            var balance = sheet.Total;
            foreach (var row in plan.Rows.OrderBy(r => r.RowNo))
            {
                balance -= row.Amount;
                sheet.Lines.Add(new Line
                {
                    No = row.RowNo,
                    Due = row.DueDate,
                    Amount = row.Amount,
                    Principal = row.PrincipalPart,
                    Interest = row.InterestPart,
                    Paid = row.Paid,
                    Balance = balance,
                    Status = row.StatusText(today)
                });
            }
            return sheet;
        }

        public static void Print(Sheet sheet, bool preview)
        {
            // Both handlers capture these. index is the next Line to draw and carries over from
            // one PrintPage call to the next; page decides whether the summary block is drawn.
            int index = 0;
            int page = 0;
            using (var doc = new PrintDocument())
            {
                doc.DefaultPageSettings.Landscape = false;
                doc.DefaultPageSettings.Margins = new Margins(45, 45, 40, 40);
                doc.DocumentName = "جدول اقساط " + sheet.InvoiceNumber;
                clsPrintCredit.Attach(doc);
                // Each render pass must start again from row 0 on page 1. Without this reset, a
                // second pass over the same document would find index already at the end and draw
                // only the totals.
                doc.BeginPrint += delegate { index = 0; page = 0; };

                doc.PrintPage += delegate (object s, PrintPageEventArgs e)
                {
                    page++;
                    var area = e.MarginBounds;
                    var g = e.Graphics;
                    // With right-to-left direction, Near alignment places text against the right
                    // edge of its box.
                    var rtl = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
                    var center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
                    float y = area.Top;

                    using (var hFont = new Font("Tahoma", 14, FontStyle.Bold))
                    using (var bFont = new Font("Tahoma", 9, FontStyle.Bold))
                    using (var font = new Font("Tahoma", 9))
                    using (var small = new Font("Tahoma", 8))
                    using (var line = new Pen(Color.FromArgb(150, 150, 150)))
                    using (var shade = new SolidBrush(Color.FromArgb(238, 238, 245)))
                    {
                        string store = "";
                        // If the store name cannot be read, the error is swallowed and the heading
                        // prints without it.
                        try { store = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { }
                        if (page == 1)
                        {
                            if (store.Length > 0)
                            {
                                g.DrawString(store, bFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 20), center);
                                y += 22;
                            }
                            g.DrawString(sheet.Draft ? "جدول اقساط (پیش\u200Cنویس، ثبت نشده)" : "جدول اقساط",
                                hFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 28), center);
                            y += 34;

                            var rows = new List<string[]>
                            {
                                new[]{"خریدار", (sheet.Customer ?? "").Trim() + (string.IsNullOrWhiteSpace(sheet.Mobile) ? "" : "   " + sheet.Mobile.Trim())},
                                new[]{"شماره پرونده / فاکتور", (sheet.PlanNumber > 0 ? sheet.PlanNumber + " / " : "") + sheet.InvoiceNumber},
                                new[]{"تاریخ تبدیل", clsPublic.ConvertEnglishDateToPersianDate(sheet.PlanDate)},
                                new[]{"مبلغ فاکتور", clsInstallment.Money(sheet.InvoiceAmount)},
                                new[]{"دریافت قبلی و پیش\u200Cپرداخت", clsInstallment.Money(sheet.PriorPaid + sheet.PrePayment)},
                                new[]{"مبلغ قابل تقسیط", clsInstallment.Money(sheet.Principal)},
                                new[]{"تعداد و فاصله اقساط", sheet.Lines.Count + " قسط " + sheet.Interval},
                                new[]{"جمع اقساط", clsInstallment.Money(sheet.Total)}
                            };
                            foreach (var pair in sheet.PersonFields) rows.Add(new[] { pair.Key, pair.Value });
                            // Two summary columns: even indices go in the right half and odd
                            // indices in the left half, and each pair shares a 22-point line. The
                            // label sits in a 150-wide box at the right of its half, and the value
                            // fills the remaining half minus 154.
                            float half = area.Width / 2f;
                            for (int i = 0; i < rows.Count; i++)
                            {
                                float x = i % 2 == 0 ? area.Right - half : area.Left;
                                // For example, with ten rows, i=0 and i=1 share line y, and i=9
                                // sits in the left half at y+88.
                                float ry = y + (i / 2) * 22;
                                g.DrawString(clsDigits.Convert(rows[i][0] + ":"), bFont, Brushes.Black, new RectangleF(x + half - 150, ry, 150, 20), rtl);
                                g.DrawString(clsDigits.Convert(rows[i][1] ?? ""), font, Brushes.Black, new RectangleF(x, ry, half - 154, 20), rtl);
                            }
                            // Advances by the number of summary lines, rounded up, plus an 8-point
                            // gap. Both nine and ten rows give 5*22+8 = 118.
                            y += ((rows.Count + 1) / 2) * 22 + 8;
                        }

                        // جدول اقساط
                        var header = sheet.WithStatus
                            ? new[] { "قسط", "سررسید", "مبلغ قسط", "پرداخت\u200Cشده", "وضعیت", "امضا" }
                            : new[] { "قسط", "سررسید", "مبلغ قسط", "مانده", "امضا" };
                        // These are relative weights, normalized below. In the five-column layout
                        // they sum to 6.7, so the first column gets 0.6/6.7 of the printable
                        // width.
                        float[] widths0 = sheet.WithStatus ? new[] { 0.6f, 1.3f, 1.6f, 1.5f, 1.3f, 1.2f } : new[] { 0.6f, 1.3f, 1.7f, 1.7f, 1.4f };
                        float total = widths0.Sum();
                        var widths = widths0.Select(w => area.Width * w / total).ToArray();
                        float rowHeight = 22;

                        // Draws cells from area.Right leftward, so the first cell is rightmost. It
                        // moves the shared y down one row, so later drawing continues below.
                        Action<string[], bool> drawRow = delegate (string[] cells, bool head)
                        {
                            float x = area.Right;
                            for (int i = 0; i < cells.Length; i++)
                            {
                                var cell = new RectangleF(x - widths[i], y, widths[i], rowHeight);
                                if (head) g.FillRectangle(shade, cell);
                                g.DrawRectangle(line, cell.X, cell.Y, cell.Width, cell.Height);
                                g.DrawString(clsDigits.Convert(cells[i] ?? ""), head ? bFont : font, Brushes.Black, cell, center);
                                x -= widths[i];
                            }
                            y += rowHeight;
                        };

                        drawRow(header, true);
                        float footer = 150;
                        // The 150-point footer reserve applies only while the next row is the last
                        // one. Earlier rows fill to the bottom margin, while the final row moves
                        // to a new page unless the totals, notes and signatures have room below
                        // it.
                        while (index < sheet.Lines.Count && y + rowHeight <= area.Bottom - (index == sheet.Lines.Count - 1 ? footer : 0))
                        {
                            var row = sheet.Lines[index++];
                            drawRow(sheet.WithStatus
                                ? new[] { row.No.ToString(), clsPublic.ConvertEnglishDateToPersianDate(row.Due), clsInstallment.Money(row.Amount), clsInstallment.Money(Math.Min(row.Paid, row.Amount)), row.Status, "" }
                                : new[] { row.No.ToString(), clsPublic.ConvertEnglishDateToPersianDate(row.Due), clsInstallment.Money(row.Amount), clsInstallment.Money(row.Balance), "" }, false);
                        }
                        // If rows remain, the page ends here and the next one starts with the
                        // header again; the totals wait for the last page.
                        if (index < sheet.Lines.Count) { e.HasMorePages = true; return; }
                        // The totals row uses the shaded, bold header style.
                        drawRow(sheet.WithStatus
                            ? new[] { "جمع", "", clsInstallment.Money(sheet.Total), clsInstallment.Money(sheet.Paid), "مانده " + clsInstallment.Money(sheet.Total - sheet.Paid), "" }
                            : new[] { "جمع", "", clsInstallment.Money(sheet.Total), "", "" }, true);
                        y += 8;

                        var notes = new List<string>();
                        if (!string.IsNullOrWhiteSpace(sheet.Penalty)) notes.Add(sheet.Penalty + ".");
                        if (!string.IsNullOrWhiteSpace(sheet.Guarantee)) notes.Add("ضمانت / توضیحات: " + sheet.Guarantee.Trim());
                        // This closing note is always added, after the optional penalty and
                        // guarantee notes.
                        notes.Add("خریدار متعهد است هر قسط را تا تاریخ سررسید آن پرداخت کند. مبالغ به " + clsInstallment.UnitName + " است.");
                        foreach (var note in notes)
                        {
                            var b = new RectangleF(area.Left, y, area.Width, 34);
                            g.DrawString(clsDigits.Convert(note), small, Brushes.Black, b, new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near });
                            // Each note is drawn in a 34-point box, but y advances by the measured
                            // height plus 4, so the next note starts below the full wrapped text.
                            y += g.MeasureString(clsDigits.Convert(note), small, area.Width).Height + 4;
                        }

                        y += 10;
                        float signWidth = area.Width / 2f - 10;
                        // Two 60-point boxes half a page wide: the seller's box on the right and
                        // the buyer's on the left.
                        g.DrawRectangle(line, area.Right - signWidth, y, signWidth, 60);
                        g.DrawRectangle(line, area.Left, y, signWidth, 60);
                        g.DrawString("مهر و امضای فروشنده", font, Brushes.Black, new RectangleF(area.Right - signWidth, y + 2, signWidth, 18), center);
                        g.DrawString("امضا و اثر انگشت خریدار", font, Brushes.Black, new RectangleF(area.Left, y + 2, signWidth, 18), center);
                        e.HasMorePages = false;
                    }
                };

                try
                {
                    // Preview opens maximized; otherwise the document prints only when the print
                    // dialog returns OK.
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
                    // Errors from either path are logged and shown as a warning instead of
                    // propagating to the caller.
                    clsErrorLog.Write(ex, "چاپ جدول اقساط");
                    AppMessageBox.Show("چاپ انجام نشد: " + ex.Message, "چاپ جدول اقساط",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
