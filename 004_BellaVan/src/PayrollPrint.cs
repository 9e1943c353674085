/*
 * Builds and runs printable payroll documents for one month's sheet: slips printed two per
 * portrait page, and a landscape list that can run over several pages. Sheet carries the period,
 * the document number, the draft flag and the lines to print. SlipDocument and ListDocument each
 * return a PrintDocument whose PrintPage handler walks the lines with a captured counter that
 * BeginPrint resets. Slips and List pass those documents to Run, which shows a preview or print
 * dialog and logs and reports any failure. EarningRows and DeductionRows turn one line into
 * caption/amount pairs for the slip tables.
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
    internal static class PayrollPrint
    {
        /// <summary>فروشگاه از تنظیمات برنامه.</summary>
        private static string Store
        {
            // Any exception while reading the option becomes an empty string, and callers test
            // Length > 0 to decide whether to show the store name at all.
            get { try { return (clsOption.StoreName ?? "").Trim(); } catch (Exception) { return ""; } }
        }

        /// <summary>
        /// M and N are the single formatting path for every amount (M) and count (N) drawn on slips
        /// and lists, so both outputs format numbers the same way.
        /// </summary>
        private static string M(decimal v) { return clsPayroll.Money(v); }
        private static string N(decimal v) { return clsPayroll.Number(v); }

        /// <summary>
        /// The caller owns doc and disposes it after this returns. An exception from the dialog or
        /// from Print is logged under title and shown as a warning, so callers never see it.
        /// </summary>
        private static void Run(PrintDocument doc, bool preview, string title)
        {
            try
            {
                if (preview)
                {
                    using (var d = new PrintPreviewDialog { Document = doc, WindowState = FormWindowState.Maximized }) d.ShowDialog();
                }
                else
                {
                    // Print runs only when the user confirms the dialog with OK; cancelling prints
                    // nothing.
                    using (var d = new PrintDialog { Document = doc })
                        if (d.ShowDialog() == DialogResult.OK) doc.Print();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, title);
                AppMessageBox.Show("چاپ انجام نشد: " + ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>ردیف\u200Cهای حقوق و مزایا.</summary>
        public static List<string[]> EarningRows(PayrollLine l)
        {
            var rows = new List<string[]>();
            // A row is added when always is true or the amount is non-zero. Only base pay passes
            // always = true, so a slip shows base pay even when it is 0 but hides every other zero
            // earning.
            Action<string, decimal, bool> add = (caption, amount, always) =>
            {
                if (always || amount != 0) rows.Add(new[] { caption, M(amount) });
            };
            // For the Hourly method the caption shows WorkHours; for any other method it shows
            // WorkDays.
            add(l.Method == PayMethod.Hourly ? "حقوق پایه (" + N(l.WorkHours) + " ساعت)" : "حقوق پایه (" + N(l.WorkDays) + " روز)", l.BasePay, true);
            add("اضافه\u200Cکاری (" + N(l.OvertimeHours) + " ساعت)", l.OvertimePay, false);
            add("شب\u200Cکاری (" + N(l.NightHours) + " ساعت)", l.NightPay, false);
            add("تعطیل\u200Cکاری (" + N(l.HolidayHours) + " ساعت)", l.HolidayPay, false);
            add("حق مسکن", l.Housing, false);
            add("بن خواربار", l.Grocery, false);
            add("حق اولاد (" + N(l.Children) + " فرزند)", l.ChildPay, false);
            add("حق تاهل", l.MarriedPay, false);
            add("پایه سنوات", l.SeniorityPay, false);
            add("سایر مزایا", l.OtherBenefit, false);
            add("پاداش و اضافات", l.Bonus, false);
            return rows;
        }

        /// <summary>ردیف\u200Cهای کسورات.</summary>
        public static List<string[]> DeductionRows(PayrollLine l)
        {
            var rows = new List<string[]>();
            // Every deduction row is conditional, so a line with no deductions gives an empty
            // list. DrawSlip still draws at least one blank row for it.
            Action<string, decimal> add = (caption, amount) => { if (amount != 0) rows.Add(new[] { caption, M(amount) }); };
            add("کسر کار (" + N(l.DeficitHours) + " ساعت)", l.DeficitDeduction);
            add("جریمه غیبت (" + N(l.AbsenceDays) + " روز)", l.AbsenceDeduction);
            add("بیمه سهم کارمند", l.EmployeeInsurance);
            add("مالیات حقوق", l.Tax);
            add("سایر کسور", l.OtherDeduction);
            return rows;
        }

        /// <summary>
        /// Title is recomputed from Year and Month on every read. The order of Lines is the print
        /// order for both slips and list.
        /// </summary>
        public sealed class Sheet
        {
            public int Year;
            public int Month;
            public long DocumentNumber;
            public DateTime Date;
            public bool Draft;
            public string Title { get { return PayrollCalc.MonthTitle(Year, Month); } }
            public List<PayrollLine> Lines = new List<PayrollLine>();
        }

        #region فیش حقوق (دو فیش در هر برگ)

        public static void Slips(Sheet sheet, bool preview)
        {
            // The using block disposes the document only after Run returns, meaning after the
            // preview is closed or printing has finished.
            using (var doc = SlipDocument(sheet)) Run(doc, preview, "چاپ فیش حقوق");
        }

        public static PrintDocument SlipDocument(Sheet sheet)
        {
            int index = 0;
            // The layout is portrait, with margins in hundredths of an inch. Each page is split
            // into two slip halves.
            var doc = new PrintDocument { DefaultPageSettings = { Landscape = false, Margins = new Margins(40, 40, 30, 30) }, DocumentName = "فیش حقوق " + sheet.Title };
            clsPrintCredit.Attach(doc);
            // index is shared by both handlers. Resetting it here lets a document shown in preview
            // print again from the first line; otherwise a second run would start past the end and
            // print nothing.
            doc.BeginPrint += (s, e) => { index = 0; };
            doc.PrintPage += (s, e) =>
            {
                Rectangle area = e.MarginBounds;
                float lineArea = area.Height / 2f;
                for (int slot = 0; slot < 2 && index < sheet.Lines.Count; slot++)
                {
                    // The second slot is shifted down by 10 and each box is 14 shorter than half
                    // the page, which leaves a gap around the dashed cut line. With a 1000-high
                    // margin area, slot 0 spans top..top+486 and slot 1 spans top+510..top+996.
                    var box = new RectangleF(area.Left, area.Top + slot * lineArea + (slot == 1 ? 10 : 0), area.Width, lineArea - 14);
                    DrawSlip(e.Graphics, box, sheet, sheet.Lines[index]);
                    index++;
                    // The dashed separator is drawn only when a second slip follows on the same
                    // page.
                    if (slot == 0 && index < sheet.Lines.Count)
                        using (var dash = new Pen(Color.FromArgb(160, 160, 160)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                            e.Graphics.DrawLine(dash, area.Left, area.Top + lineArea, area.Right, area.Top + lineArea);
                }
                // With 5 lines, pages carry 2, 2 and 1 slips. With no lines, the loop never runs
                // and a single blank page is produced.
                e.HasMorePages = index < sheet.Lines.Count;
            };
            return doc;
        }

        /// <summary>
        /// Draws one slip top-down inside box, moving y past each block in turn. The pens, brushes
        /// and fonts are created and disposed once per slip.
        /// </summary>
        private static void DrawSlip(Graphics g, RectangleF box, Sheet sheet, PayrollLine l)
        {
            using (var borderPen = new Pen(Color.FromArgb(150, 150, 150)))
            using (var shade = new SolidBrush(Color.FromArgb(236, 240, 245)))
            using (var headBrush = new SolidBrush(Color.FromArgb(225, 245, 236)))
            using (var titleFont = new Font("Tahoma", 12, FontStyle.Bold))
            using (var boldFont = new Font("Tahoma", 8.5f, FontStyle.Bold))
            using (var normalFont = new Font("Tahoma", 8.5f))
            using (var smallFont = new Font("Tahoma", 7.5f))
            {
                // With DirectionRightToLeft, Near aligns text to a rectangle's right edge and Far
                // aligns it to the left edge.
                var rtl = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
                var far = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
                var center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

                g.DrawRectangle(borderPen, box.X, box.Y, box.Width, box.Height);
                float y = box.Top + 6;
                float inner = box.Width - 20;
                // right is the x where full-width rectangles start (10 inside the box's left
                // edge). left sits 10 inside the box's right edge, and the info columns and the
                // earnings table are measured back from it.
                float right = box.Left + 10;
                float left = box.Right - 10;

                string store = Store;
                if (store.Length > 0) g.DrawString(store, boldFont, Brushes.Black, new RectangleF(right, y, inner, 18), center);
                // The title moves down 18 when the store line is drawn and only 2 when it is not.
                y += store.Length > 0 ? 18 : 2;
                g.DrawString(clsDigits.Convert("فیش حقوق " + sheet.Title + (sheet.Draft ? " (پیش\u200Cنویس)" : "")), titleFont, Brushes.Black, new RectangleF(right, y, inner, 24), center);
                // The document number shares the title's row in a 120-wide box at the slip's left
                // side, and is shown only for positive numbers.
                if (sheet.DocumentNumber > 0)
                    g.DrawString(clsDigits.Convert("سند " + sheet.DocumentNumber), smallFont, Brushes.Black, new RectangleF(right, y, 120, 24), rtl);
                y += 28;

                // اطلاعات پرسنلی در سه ستون
                var info = new[]
                {
                    new[] { "نام", l.Name },
                    new[] { "کد پرسنلی", l.PersonalCode },
                    new[] { "کد ملی", l.NationalCode },
                    new[] { "شماره بیمه", l.InsuranceCode },
                    new[] { "کارکرد", N(l.WorkDays) + " روز" + (l.AbsenceDays > 0 ? "، غیبت " + N(l.AbsenceDays) + " روز" : "") },
                    new[] { "حقوق", PayrollCalc.MethodName(l.Method) + " " + M(l.Rate) }
                };
                float colW = inner / 3;
                for (int i = 0; i < info.Length; i++)
                {
                    // i % 3 picks the column counting leftwards from left, and i / 3 picks the
                    // row. For example, i = 4 lands in the second column (x = left - 2·colW) of
                    // the second row (y + 18). The six entries fill two 18-high rows, which the y
                    // += 40 below clears.
                    float x = left - (i % 3 + 1) * colW;
                    float yy = y + (i / 3) * 18;
                    g.DrawString(clsDigits.Convert(info[i][0] + ": " + info[i][1]), normalFont, Brushes.Black, new RectangleF(x, yy, colW - 6, 18), rtl);
                }
                y += 40;

                // دو جدول کنار هم
                var earnings = EarningRows(l);
                var deductions = DeductionRows(l);
                // The two tables sit side by side with 12 units between them.
                float colWidth = (inner - 12) / 2;
                float rowHeight = 17;
                // Both tables use the same row count so their bottoms line up. The count is at
                // least 1, so a table with no data still shows one blank row above its total.
                int rows = Math.Max(earnings.Count, Math.Max(deductions.Count, 1));
                // The lambda captures y and rowHeight as variables, not as values, so the
                // row-height reduction below takes effect even though it runs after this
                // definition. Each cell puts the caption in the right 58% and the amount in the
                // left 42%.
                Action<float, string, List<string[]>, string, decimal> block = (x, caption, data, totalCaption, total) =>
                {
                    float yy = y;
                    var head = new RectangleF(x, yy, colWidth, rowHeight);
                    g.FillRectangle(shade, head);
                    g.DrawRectangle(borderPen, head.X, head.Y, head.Width, head.Height);
                    g.DrawString(caption, boldFont, Brushes.Black, head, center);
                    yy += rowHeight;
                    for (int r = 0; r < rows; r++)
                    {
                        var cell = new RectangleF(x, yy, colWidth, rowHeight);
                        g.DrawRectangle(borderPen, cell.X, cell.Y, cell.Width, cell.Height);
                        if (r < data.Count)
                        {
                            g.DrawString(clsDigits.Convert(data[r][0]), normalFont, Brushes.Black, new RectangleF(cell.X + colWidth * 0.42f, cell.Y, colWidth * 0.58f - 4, cell.Height), rtl);
                            g.DrawString(data[r][1], normalFont, Brushes.Black, new RectangleF(cell.X + 4, cell.Y, colWidth * 0.42f - 4, cell.Height), far);
                        }
                        yy += rowHeight;
                    }
                    var foot = new RectangleF(x, yy, colWidth, rowHeight);
                    g.FillRectangle(shade, foot);
                    g.DrawRectangle(borderPen, foot.X, foot.Y, foot.Width, foot.Height);
                    g.DrawString(totalCaption, boldFont, Brushes.Black, new RectangleF(foot.X + colWidth * 0.42f, foot.Y, colWidth * 0.58f - 4, foot.Height), rtl);
                    g.DrawString(M(total), boldFont, Brushes.Black, new RectangleF(foot.X + 4, foot.Y, colWidth * 0.42f - 4, foot.Height), far);
                };

                // اگر ردیف\u200Cها زیاد باشند، ارتفاع ردیف کاهش می\u200Cیابد تا در صفحه جا شوند
                float maxBody = box.Bottom - y - 70;
                float bodyHeight2 = (rows + 2) * rowHeight;
                // Rows shrink to fit but never below 13. For example, with 11 rows and maxBody
                // 170, (11+2)*17 = 221 exceeds 170, so rowHeight becomes 170/13 ≈ 13.08.
                if (bodyHeight2 > maxBody) rowHeight = Math.Max(13, maxBody / (rows + 2));

                // The earnings table takes the right-hand half (starting at left - colWidth) and
                // the deductions table takes the left-hand half.
                block(left - colWidth, "حقوق و مزایا", earnings, "جمع حقوق و مزایا", l.Earnings);
                // The deductions total is built from three fields of the line, not by adding the
                // rows shown above it.
                block(right, "کسورات", deductions, "جمع کسورات", l.DeficitDeduction + l.AbsenceDeduction + l.TotalDeductions);

                // The height is recomputed here because rowHeight may have been reduced above.
                float bodyHeight = (rows + 2) * rowHeight;
                y += bodyHeight + 8;

                // خالص پرداختی
                var net = new RectangleF(right, y, inner, 24);
                g.FillRectangle(headBrush, net);
                g.DrawRectangle(borderPen, net.X, net.Y, net.Width, net.Height);
                string unit = clsPayroll.UnitName;
                // The net amount fills the right 55% of the box, and the unit name is appended
                // only when it is not empty.
                g.DrawString("خالص پرداختی: " + M(l.Net) + (unit.Length > 0 ? " " + unit : ""), titleFont, Brushes.Black,
                    new RectangleF(net.X + inner * 0.45f, net.Y, inner * 0.55f - 6, net.Height), rtl);

                // Words are produced only for a positive net, after rounding to a whole number
                // with Math.Round's default to-even rule (1234.5 gives 1234). A zero or negative
                // net leaves this part blank.
                string netWords = l.Net > 0 ? clsSayadPrint.NumberWords((long)Math.Round(l.Net)) + (unit.Length > 0 ? " " + unit : "") : "";
                g.DrawString(netWords, smallFont, Brushes.Black, new RectangleF(net.X + 6, net.Y, inner * 0.45f - 10, net.Height), rtl);
                y += 30;

                // سایر اطلاعات: بیمه و مشمول مالیات
                var extra = "مشمول بیمه: " + M(l.InsuranceBase) + "   •   بیمه سهم کارفرما: " + M(l.EmployerInsurance) + "   •   مشمول مالیات: " + M(l.Taxable);
                g.DrawString(clsDigits.Convert(extra), smallFont, Brushes.DimGray, new RectangleF(right, y, inner * 0.62f, 16), rtl);
                // The signature's top is capped at box.Bottom - 20 so it stays inside the slip
                // border.
                g.DrawString("امضای کارمند: ....................", normalFont, Brushes.Black, new RectangleF(left - inner * 0.36f, Math.Min(y + 2, box.Bottom - 20), inner * 0.36f, 18), rtl);
            }
        }

        #endregion

        #region لیست حقوق (چند صفحه‌ای)

        public static void List(Sheet sheet, bool preview)
        {
            // Disposal and error handling work the same as for Slips.
            using (var doc = ListDocument(sheet)) Run(doc, preview, "چاپ لیست حقوق");
        }

        public static PrintDocument ListDocument(Sheet sheet)
        {
            // index (the next line to print) and page are shared by both handlers and reset in
            // BeginPrint, so a repeated print starts again at page 1.
            int index = 0, page = 0;
            var doc = new PrintDocument { DefaultPageSettings = { Landscape = true, Margins = new Margins(30, 30, 30, 30) }, DocumentName = "لیست حقوق " + sheet.Title };
            clsPrintCredit.Attach(doc);
            doc.BeginPrint += (s, e) => { index = 0; page = 0; };
            doc.PrintPage += (s, e) =>
            {
                page++;
                Rectangle area = e.MarginBounds;
                Graphics g = e.Graphics;
                using (var borderPen = new Pen(Color.FromArgb(150, 150, 150)))
                using (var shade = new SolidBrush(Color.FromArgb(236, 240, 245)))
                using (var titleFont = new Font("Tahoma", 13, FontStyle.Bold))
                using (var boldFont = new Font("Tahoma", 7.5f, FontStyle.Bold))
                using (var normalFont = new Font("Tahoma", 7.5f))
                {
                    var center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
                    float y = area.Top;

                    // عنوان و شماره
                    string store = Store;
                    string title = (store.Length > 0 ? store + " - " : "") + "لیست حقوق " + sheet.Title + (sheet.Draft ? " (پیش\u200Cنویس)" : "") + (sheet.DocumentNumber > 0 ? "   سند " + sheet.DocumentNumber : "");
                    g.DrawString(clsDigits.Convert(title), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 26), center);
                    // The page number shares the title's row in a 90-wide box at the page's left
                    // edge.
                    g.DrawString(clsDigits.Convert("صفحه " + page), normalFont, Brushes.Black, new RectangleF(area.Left, y, 90, 26), center);
                    y += 32;

                    // سربرگ جدول
                    string[] heads = { "ردیف", "نام", "کد پرسنلی", "کارکرد", "حقوق پایه", "اضافه\u200Cکاری", "مزایا و پاداش", "جمع حقوق و مزایا", "کسر کار", "بیمه سهم کارمند", "مالیات", "سایر کسور", "خالص پرداختی", "امضا" };
                    float[] weights = { 0.45f, 1.9f, 0.75f, 0.6f, 1.3f, 1.2f, 1.3f, 1.4f, 1.15f, 1.25f, 1.2f, 1.25f, 1.45f, 0.8f };
                    float sum = weights.Sum();
                    // Column widths are proportional to weights, which add up to 16. With a
                    // 1040-wide area, the name column gets 1040 × 1.9 / 16 = 123.5.
                    float[] widths = weights.Select(w => area.Width * w / sum).ToArray();

                    float rowHeight = 30;
                    // Cells are laid out from area.Right leftwards using widths in order, so a row
                    // has at most 14 cells. After each row, y moves down by the current rowHeight.
                    Action<string[], bool> row = (cells, head) =>
                    {
                        float x = area.Right;
                        for (int c = 0; c < cells.Length; c++)
                        {
                            var cell = new RectangleF(x - widths[c], y, widths[c], rowHeight);
                            if (head) g.FillRectangle(shade, cell);
                            g.DrawRectangle(borderPen, cell.X, cell.Y, cell.Width, cell.Height);
                            g.DrawString(clsDigits.Convert(cells[c] ?? ""), head ? boldFont : normalFont, Brushes.Black, cell, center);
                            x -= widths[c];
                        }
                        y += rowHeight;
                    };
                    row(heads, true);
                    // The header is drawn 30 high; changing the captured rowHeight makes every
                    // later row 22 high.
                    rowHeight = 22;

                    // The last line is placed only if there is also room for the totals row, so
                    // totals never sit alone on a page. With area.Bottom 800 and y 770, a middle
                    // line fits (792) but the last needs 814 and moves to the next page.
                    while (index < sheet.Lines.Count && y + rowHeight * (index == sheet.Lines.Count - 1 ? 2 : 1) <= area.Bottom)
                    {
                        var l = sheet.Lines[index];
                        row(new[]
                        {
                            (index + 1).ToString(),
                            l.Name,
                            l.PersonalCode,
                            N(l.Method == PayMethod.Hourly ? l.WorkHours : l.WorkDays),
                            M(l.BasePay),
                            M(l.OvertimePay + l.NightPay + l.HolidayPay),
                            M(l.Housing + l.Grocery + l.ChildPay + l.MarriedPay + l.SeniorityPay + l.OtherBenefit + l.Bonus),
                            M(l.Earnings),
                            M(l.DeficitDeduction + l.AbsenceDeduction),
                            M(l.EmployeeInsurance),
                            M(l.Tax),
                            M(l.OtherDeduction),
                            M(l.Net),
                            ""
                        }, false);
                        index++;
                    }

                    // ردیف جمع
                    if (index >= sheet.Lines.Count)
                    {
                        row(new[]
                        {
                            "",
                            "جمع (" + sheet.Lines.Count + " نفر)",
                            "",
                            "",
                            M(sheet.Lines.Sum(l => l.BasePay)),
                            M(sheet.Lines.Sum(l => l.OvertimePay + l.NightPay + l.HolidayPay)),
                            M(sheet.Lines.Sum(l => l.Housing + l.Grocery + l.ChildPay + l.MarriedPay + l.SeniorityPay + l.OtherBenefit + l.Bonus)),
                            M(sheet.Lines.Sum(l => l.Earnings)),
                            M(sheet.Lines.Sum(l => l.DeficitDeduction + l.AbsenceDeduction)),
                            M(sheet.Lines.Sum(l => l.EmployeeInsurance)),
                            M(sheet.Lines.Sum(l => l.Tax)),
                            M(sheet.Lines.Sum(l => l.OtherDeduction)),
                            M(sheet.Lines.Sum(l => l.Net)),
                            ""
                        }, true);
                    }

                    // Returning here skips the insurance summary, which belongs only on the final
                    // page.
                    if (index < sheet.Lines.Count)
                    {
                        e.HasMorePages = true;
                        return;
                    }

                    // سطر خلاصه بیمه
                    y += 6;
                    // The summary is drawn only if 18 units remain; otherwise it is left out
                    // rather than carried onto a new page.
                    if (y + 18 <= area.Bottom)
                    {
                        var summary = "بیمه سهم کارفرما: " + M(sheet.Lines.Sum(l => l.EmployerInsurance)) + "   •   کل حق بیمه: " + M(sheet.Lines.Sum(l => l.EmployerInsurance + l.EmployeeInsurance)) + "   •   مبالغ به " + clsPayroll.UnitName;
                        g.DrawString(clsDigits.Convert(summary), normalFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near });
                    }
                    e.HasMorePages = false;
                }
            };
            return doc;
        }

        #endregion
    }
}
