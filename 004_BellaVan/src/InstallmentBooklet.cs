/*
 * Prints an installment booklet: a cover page with buyer details, sale terms and signature boxes,
 * then a schedule table that can run over several pages, then tear-off coupons six to a page.
 * PrintPlan loads a plan, turns it into an InstallmentPrint.Sheet and hands it to Print. Print
 * builds the PrintDocument with BuildDocument and shows either a preview or a print dialog.
 * BuildDocument keeps a stage counter and two progress indexes in variables captured by its event
 * handlers; each PrintPage call reads and advances them, and BeginPrint resets them so every print
 * run starts at the cover. The two sealed classes at the end are plain field holders for saving a
 * plan and reporting the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    // دفترچه اقساط: برگه‌ی خلاصه و مشخصات، جدول اقساط در چند صفحه، و برگه‌ی جداشدنی هر قسط با رسید فروشنده.
    internal static class InstallmentBooklet
    {
        // تعداد برگه‌های قسط در هر صفحه.
        private const int CouponsPerPage = 6;

        public static void PrintPlan(long planId, bool preview)
        {
            InstallmentPlanInfo plan;
            // A failed load is logged and reported in a message box, and nothing is printed; a
            // null plan returns without any message.
            try { plan = clsInstallment.LoadPlan(planId); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ دفترچه اقساط");
                AppMessageBox.Show("پرونده اقساط خوانده نشد: " + ex.Message, "دفترچه اقساط", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }
            if (plan == null) return;
            // The preview flag is passed through unchanged, so the same sheet goes to either the
            // preview dialog or the printer dialog.
            Print(InstallmentPrint.FromPlan(plan), preview);
        }

        internal static PrintDocument BuildDocument(InstallmentPrint.Sheet sheet)
        {
            // These locals are shared by the handlers below and keep their values between
            // PrintPage calls. stage is 0 for the cover, 1 for the schedule table and 2 for the
            // coupons; lineIndex and couponIndex mark the next line to draw.
            int stage = 0, lineIndex = 0, couponIndex = 0;
            PrintDocument doc = new PrintDocument
            {
                DefaultPageSettings = { Landscape = false, Margins = new Margins(45, 45, 40, 40) },
                DocumentName = "دفترچه اقساط " + sheet.InvoiceNumber
            };
            clsPrintCredit.Attach(doc);
            // Without this reset, a second run on the same document (for example a preview
            // followed by printing) would start at the coupon stage with exhausted indexes.
            doc.BeginPrint += (s, e) => { stage = 0; lineIndex = 0; couponIndex = 0; };
            doc.PrintPage += (s, e) =>
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Rectangle area = e.MarginBounds;
                string store = "";
                // Any exception while reading the store name leaves it empty, and every header
                // then skips the store part.
                try { store = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { }

                if (stage == 0)
                {
                    DrawCover(g, area, sheet, store);
                    stage = 1;
                    e.HasMorePages = true;
                }
                else if (stage == 1)
                {
                    // The table may need several pages; lineIndex moves forward by ref, and the
                    // stage changes only once every line has been drawn. HasMorePages stays true
                    // because coupon pages always follow the table.
                    DrawScheduleTable(g, area, sheet, store, ref lineIndex);
                    if (lineIndex >= sheet.Lines.Count) stage = 2;
                    e.HasMorePages = true;
                }
                else
                {
                    DrawCoupons(g, area, sheet, store, ref couponIndex);
                    // Printing ends only when the coupon index passes the last line. With no
                    // lines, the schedule stage still prints a header and a total row, and one
                    // coupon page is printed with only its title.
                    e.HasMorePages = couponIndex < sheet.Lines.Count;
                }
            };
            return doc;
        }

        public static void Print(InstallmentPrint.Sheet sheet, bool preview)
        {
            // The document is disposed when the dialog closes, after any preview or printing has
            // finished.
            using (PrintDocument doc = BuildDocument(sheet))
            {
                try
                {
                    if (preview)
                    {
                        using (PrintPreviewDialog dlg = new PrintPreviewDialog { Document = doc, WindowState = FormWindowState.Maximized })
                            dlg.ShowDialog();
                    }
                    else
                    {
                        using (PrintDialog dlg = new PrintDialog { Document = doc })
                            if (dlg.ShowDialog() == DialogResult.OK) doc.Print();
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ دفترچه اقساط");
                    AppMessageBox.Show("چاپ انجام نشد: " + ex.Message, "دفترچه اقساط", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }

        // ---------- پایه ----------
        private static StringFormat Format(StringAlignment horizontal, StringAlignment vertical = StringAlignment.Center)
        {
            // Every text call gets a new right-to-left format, and text too long for its rectangle
            // is cut with an ellipsis instead of spilling over.
            return new StringFormat(StringFormatFlags.DirectionRightToLeft)
            {
                Alignment = horizontal,
                LineAlignment = vertical,
                Trimming = StringTrimming.EllipsisCharacter
            };
        }

        /// <summary>تبدیل ارقام انگلیسی به فارسی؛ متن فارسی بدون تغییر می‌ماند.</summary>
        private static string T(string text)
        {
            // A null string becomes empty before the digit conversion, so callers can pass
            // nullable fields directly.
            return clsDigits.Convert(text ?? "");
        }

        /// <summary>مبلغ اقساط به حروف فارسی، برای جلوگیری از دستکاری عدد روی برگه.</summary>
        private static string Words(decimal amount)
        {
            try
            {
                // The amount is rounded to a whole unit, with halves going away from zero, for
                // example 1250.5 becomes 1251. Zero, negative amounts, and any exception from the
                // word conversion give an empty string, so the coupon row stays blank.
                long rounded = (long)Math.Round(amount, MidpointRounding.AwayFromZero);
                return rounded > 0 ? clsSayadPrint.AmountWords(rounded) + " " + clsInstallment.UnitName : "";
            }
            catch (Exception) { return ""; }
        }

        private static void Box(Graphics g, RectangleF r, Pen pen, Brush fill)
        {
            // A null fill draws only the outline.
            if (fill != null) g.FillRectangle(fill, r);
            g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
        }

        private static void Heading(Graphics g, RectangleF r, string text, Font font, Brush fill)
        {
            g.FillRectangle(fill, r);
            // The text is inset by 6 points on each side so it does not touch the shaded band's
            // edges.
            g.DrawString(T(text), font, Brushes.Black, RectangleF.Inflate(r, -6f, 0f),
                Format(StringAlignment.Near));
        }

        private static void DrawCover(Graphics g, Rectangle area, InstallmentPrint.Sheet sheet, string store)
        {
            using (Font title = new Font("Tahoma", 22f, FontStyle.Bold))
            using (Font head = new Font("Tahoma", 12f, FontStyle.Bold))
            using (Font bold = new Font("Tahoma", 9f, FontStyle.Bold))
            using (Font font = new Font("Tahoma", 9f))
            using (Font small = new Font("Tahoma", 8f))
            using (Pen pen = new Pen(Color.FromArgb(120, 120, 120)))
            using (SolidBrush shade = new SolidBrush(Color.FromArgb(232, 234, 246)))
            {
                // y is a running cursor that moves down the page; each section adds its own height
                // plus spacing.
                float y = area.Top;
                if (store.Length > 0)
                {
                    g.DrawString(store, head, Brushes.Black,
                        new RectangleF(area.Left, y, area.Width, 26f), Format(StringAlignment.Center));
                    y += 30f;
                }
                g.DrawString(sheet.Draft ? "دفترچه اقساط (پیش‌نویس، ثبت نشده)" : "دفترچه اقساط", title, Brushes.Black,
                    new RectangleF(area.Left, y, area.Width, 48f), Format(StringAlignment.Center));
                y += 52f;
                // A plan number of zero or less shows as a dash, which covers a draft that has no
                // number yet.
                g.DrawString(T("پرونده " + (sheet.PlanNumber > 0 ? sheet.PlanNumber.ToString() : "-")
                    + "   •   فاکتور فروش " + sheet.InvoiceNumber + "   •   " + clsPublic.ConvertEnglishDateToPersianDate(sheet.PlanDate)),
                    font, Brushes.DimGray, new RectangleF(area.Left, y, area.Width, 20f), Format(StringAlignment.Center));
                y += 30f;

                // --- مشخصات خریدار ---
                List<string[]> buyer = new List<string[]>();
                buyer.Add(new string[] { "نام خریدار", (sheet.Customer ?? "").Trim() });
                // extra refers to the same list object as buyer, so the additions below also go
                // into buyer, until Take replaces extra with a new list.
                var extra = buyer;
                if (!string.IsNullOrWhiteSpace(sheet.Mobile)) extra.Add(new string[] { "موبایل", sheet.Mobile.Trim() });
                foreach (var person in sheet.PersonFields) extra.Add(new string[] { person.Key, person.Value });

                float rowH = 24f;
                // This is a fixed reserve of 434 points (22 + 120 + 30 + 22 + 130 + 110) kept for
                // the sections below the buyer box.
                float cardHeight = 22f + (5f * rowH) + 30f + 22f + 130f + 110f;
                // Two pairs fit in each row, so the cap is the number of free rows times two, and
                // at least 2. Example: if 650 points remain below y, (650 − 434) / 24 = 9 rows,
                // which gives a cap of 18 fields.
                int rowCap = Math.Max(1, (int)((area.Bottom - y - cardHeight) / rowH)) * 2;
                int skipped = 0;
                if (extra.Count > rowCap)
                {
                    // When there are too many fields, rowCap − 1 of them are kept and a summary
                    // entry is added that counts the rest. Example: cap 6 with 9 fields gives
                    // skipped = 9 − 5 = 4, keeps 5 and adds the summary, for 6 entries in 3 rows.
                    skipped = extra.Count - (rowCap - 1);
                    extra = extra.Take(rowCap - 1).ToList();
                    extra.Add(new string[] { "فیلدهای دیگر", skipped + " مورد (در کارت مشتری)" });
                }
                // Pairs fill two columns, so this is a rounded-up halving: 5 entries need 3 rows.
                int rows = (extra.Count + 1) / 2;
                RectangleF boxR = new RectangleF(area.Left, y, area.Width, 22f);
                Heading(g, boxR, "مشخصات خریدار", bold, shade);
                y += 22f;
                float boxH = rows * rowH + 6f;
                // The outline is drawn from the top of the heading so that the heading and the
                // field rows form one box.
                g.DrawRectangle(pen, area.Left, boxR.Top, area.Width, 22f + boxH);
                DrawPairs(g, extra, area.Left, y + 3f, area.Width, rowH, bold, font, pen);
                y += boxH + 12f;

                // --- فروش و اقساط ---
                List<string[]> terms = new List<string[]>();
                terms.Add(new string[] { "مبلغ فاکتور", clsInstallment.Money(sheet.InvoiceAmount) });
                terms.Add(new string[] { "پیش‌پرداخت و دریافتی", clsInstallment.Money(sheet.PriorPaid + sheet.PrePayment) });
                terms.Add(new string[] { "مبلغ قابل تقسیط", clsInstallment.Money(sheet.Principal) });
                terms.Add(new string[] { "جمع اقساط", clsInstallment.Money(sheet.Total) });
                terms.Add(new string[] { "تعداد و فاصله اقساط", sheet.Lines.Count + " قسط " + sheet.Interval });
                terms.Add(new string[] { "مبلغ هر قسط", sheet.Lines.Count > 0 ? clsInstallment.Money(sheet.Lines[0].Amount) : "" });
                terms.Add(new string[] { "اولین سررسید", sheet.Lines.Count > 0 ? clsPublic.ConvertEnglishDateToPersianDate(sheet.Lines[0].Due) : "" });
                terms.Add(new string[] { "آخرین سررسید", sheet.Lines.Count > 0 ? clsPublic.ConvertEnglishDateToPersianDate(sheet.Lines[sheet.Lines.Count - 1].Due) : "" });

                boxR = new RectangleF(area.Left, y, area.Width, 22f);
                Heading(g, boxR, "مشخصات فروش و اقساط", bold, shade);
                y += 22f;
                // The sale terms always hold eight pairs, which fill exactly four two-column rows.
                float tableH = 4f * rowH + 6f;
                g.DrawRectangle(pen, area.Left, boxR.Top, area.Width, 22f + tableH);
                DrawPairs(g, terms, area.Left, y + 3f, area.Width, rowH, bold, font, pen);
                y += tableH + 14f;

                List<string> terms2 = new List<string>();
                // The penalty text is shown only when it is present, and a period is added at the
                // end.
                if (!string.IsNullOrWhiteSpace(sheet.Penalty)) terms2.Add(sheet.Penalty + ".");
                if (!string.IsNullOrWhiteSpace(sheet.Guarantee)) terms2.Add("ضمانت / توضیحات: " + sheet.Guarantee.Trim());
                terms2.Add("خریدار متعهد است هر قسط را تا تاریخ سررسید همان قسط پرداخت کند و هنگام پرداخت، رسید فروشنده را از برگه همان قسط دریافت دارد. مبالغ به " + clsInstallment.UnitName + " است.");
                terms2.Add("هر قسط با جدا کردن برگه همان قسط و تحویل به فروشنده پرداخت می‌شود؛ بخش چپ هر برگه رسید فروشنده است.");
                foreach (string init in terms2)
                {
                    // Measuring with the area width as the wrap limit gives the height of the
                    // wrapped paragraph; 4 points are added as spacing before the next paragraph.
                    float lineH = g.MeasureString(T(init), small, area.Width).Height + 4f;
                    g.DrawString(T(init), small, Brushes.Black, new RectangleF(area.Left, y, area.Width, lineH),
                        Format(StringAlignment.Near, StringAlignment.Near));
                    y += lineH;
                }

                // The signature boxes sit 96 points above the bottom margin, or 12 points below
                // the last paragraph if the text ran further down.
                float signY = Math.Max(y + 12f, area.Bottom - 96f);
                float signW = area.Width / 2f - 10f;
                g.DrawRectangle(pen, area.Right - signW, signY, signW, 84f);
                g.DrawRectangle(pen, area.Left, signY, signW, 84f);
                g.DrawString("مهر و امضای فروشنده", font, Brushes.Black,
                    new RectangleF(area.Right - signW, signY + 3f, signW, 18f), Format(StringAlignment.Center));
                g.DrawString("امضا و اثر انگشت خریدار", font, Brushes.Black,
                    new RectangleF(area.Left, signY + 3f, signW, 18f), Format(StringAlignment.Center));
            }
        }

        private static void DrawPairs(Graphics g, List<string[]> pairs, float left, float top, float width,
            float rowH, Font bold, Font font, Pen line)
        {
            // Pairs alternate between two half-width columns.
            float halfWidth = width / 2f;
            for (int i = 0; i < pairs.Count; i++)
            {
                // Even indexes go in the right column and odd ones in the left, so reading right
                // to left gives pairs 0 and 1 in the first row, 2 and 3 in the next.
                float col = i % 2 == 0 ? left + halfWidth : left;
                float y = top + (i / 2) * rowH;
                // The label takes half the column, but never more than 170 points. Example: a
                // 700-point width gives a 350-point column and a 170-point label, and the value
                // gets 350 − 170 − 14 = 166 points.
                float labelW = Math.Min(170f, halfWidth * 0.5f);
                // RTL: برچسب سمت راست ستون و مقدار سمت چپ آن — مثل فرم‌های کاغذی
                g.DrawString(T(pairs[i][0] + ":"), bold, Brushes.Black,
                    new RectangleF(col + halfWidth - labelW - 6f, y, labelW, rowH - 2f), Format(StringAlignment.Near));
                // A null value prints as empty, not as a blank cell error.
                g.DrawString(T(pairs[i][1] ?? ""), font, Brushes.Black,
                    new RectangleF(col + 4f, y, halfWidth - labelW - 14f, rowH - 2f), Format(StringAlignment.Near));
            }
        }

        // ---------- جدول اقساط ----------
        private static void DrawScheduleTable(Graphics g, Rectangle area, InstallmentPrint.Sheet sheet, string store, ref int index)
        {
            using (Font title = new Font("Tahoma", 12f, FontStyle.Bold))
            using (Font bold = new Font("Tahoma", 9f, FontStyle.Bold))
            using (Font font = new Font("Tahoma", 9f))
            using (Pen pen = new Pen(Color.FromArgb(150, 150, 150)))
            using (SolidBrush shade = new SolidBrush(Color.FromArgb(238, 238, 245)))
            {
                float y = area.Top;
                g.DrawString(T((store.Length > 0 ? store + " — " : "") + "جدول اقساط " + (sheet.Customer ?? "").Trim()),
                    title, Brushes.Black, new RectangleF(area.Left, y, area.Width, 28f), Format(StringAlignment.Center));
                y += 36f;

                // With status columns, each line shows paid amount and status; without them, it
                // shows a remaining balance. Both layouts end with an empty signature cell.
                string[] cells = sheet.WithStatus
                    ? new string[] { "قسط", "سررسید", "مبلغ قسط", "پرداخت‌شده", "وضعیت", "امضا" }
                    : new string[] { "قسط", "سررسید", "مبلغ قسط", "مانده", "امضا" };
                float[] shares = sheet.WithStatus
                    ? new float[] { 0.6f, 1.3f, 1.6f, 1.5f, 1.3f, 1.2f }
                    : new float[] { 0.6f, 1.3f, 1.7f, 1.7f, 1.4f };
                float total = shares.Sum();
                // Column widths follow their shares of the full width. Example: with shares
                // summing to 6.7 and a 700-point area, the first column is 700 × 0.6 / 6.7 ≈ 62.7
                // points.
                float[] widths = shares.Select(w => area.Width * w / total).ToArray();
                float rowHeight = 22f;

                // The row helper places cells from the right edge leftward to match right-to-left
                // reading, and it moves the shared cursor y down by one row each time it runs.
                Action<string[], bool> row = (c, head) =>
                {
                    float x = area.Right;
                    for (int i = 0; i < c.Length; i++)
                    {
                        RectangleF cell = new RectangleF(x - widths[i], y, widths[i], rowHeight);
                        if (head) g.FillRectangle(shade, cell);
                        g.DrawRectangle(pen, cell.X, cell.Y, cell.Width, cell.Height);
                        g.DrawString(T(c[i]), head ? bold : font, Brushes.Black, cell,
                            Format(StringAlignment.Center));
                        x -= widths[i];
                    }
                    y += rowHeight;
                };
                row(cells, true);

                // When the last line is being placed, room is also kept for the total row, so the
                // last line moves to a new page rather than leaving the total row alone on a page.
                float lastReserved = rowHeight + 4f;
                // Each pass draws one line only if it fits above the bottom margin; the loop stops
                // at the first line that does not fit, and that line is drawn first on the next
                // page.
                while (index < sheet.Lines.Count && y + rowHeight <= area.Bottom - (index == sheet.Lines.Count - 1 ? lastReserved : 0f))
                {
                    InstallmentPrint.Line line = sheet.Lines[index];
                    row(sheet.WithStatus
                        ? new string[] { line.No.ToString(), clsPublic.ConvertEnglishDateToPersianDate(line.Due), clsInstallment.Money(line.Amount),
                            clsInstallment.Money(Math.Min(line.Paid, line.Amount)), line.Status, "" }
                        : new string[] { line.No.ToString(), clsPublic.ConvertEnglishDateToPersianDate(line.Due), clsInstallment.Money(line.Amount),
                            clsInstallment.Money(line.Balance), "" }, false);
                    index++;
                }
                // The total row is drawn only on the page where the last line was drawn.
                if (index >= sheet.Lines.Count)
                    row(sheet.WithStatus
                        ? new string[] { "جمع", "", clsInstallment.Money(sheet.Total), clsInstallment.Money(sheet.Paid),
                            "مانده " + clsInstallment.Money(sheet.Total - sheet.Paid), "" }
                        : new string[] { "جمع", "", clsInstallment.Money(sheet.Total), "", "" }, true);
            }
        }

        // ---------- کوپن هر قسط ----------
        private static void DrawCoupons(Graphics g, Rectangle area, InstallmentPrint.Sheet sheet, string store, ref int index)
        {
            using (Font title = new Font("Tahoma", 11f, FontStyle.Bold))
            using (Font money = new Font("Tahoma", 13f, FontStyle.Bold))
            using (Font bold = new Font("Tahoma", 9f, FontStyle.Bold))
            using (Font font = new Font("Tahoma", 9f))
            using (Font small = new Font("Tahoma", 7.5f))
            using (Pen pen = new Pen(Color.FromArgb(110, 110, 110)) { DashStyle = DashStyle.Dash })
            using (Pen edge = new Pen(Color.FromArgb(170, 170, 170)))
            {
                float y = area.Top;
                g.DrawString(T((store.Length > 0 ? store + " — " : "") + "برگه‌های اقساط " + (sheet.Customer ?? "").Trim()
                    + " (برای جدا کردن و تحویل هنگام پرداخت)"),
                    title, Brushes.Black, new RectangleF(area.Left, y, area.Width, 24f), Format(StringAlignment.Center));
                y += 32f;

                float gap = 10f;
                // Six cards and five gaps share the space under the title, and each card is at
                // most 170 points tall. Example: 1000 free points give (1000 − 50) / 6 ≈ 158.3 per
                // card.
                float cardHeight = (area.Bottom - y - gap * (CouponsPerPage - 1)) / CouponsPerPage;
                cardHeight = Math.Min(cardHeight, 170f);
                // The left 32% of each card is the seller's receipt strip, split off by a dashed
                // line so it can be cut away.
                float stripWidth = area.Width * 0.32f;

                // The loop stops at six cards or at the last line, whichever comes first; index
                // moves forward by ref so the next page continues from there.
                for (int slot = 0; index < sheet.Lines.Count && slot < CouponsPerPage; slot++)
                {
                    InstallmentPrint.Line line = sheet.Lines[index];
                    RectangleF card = new RectangleF(area.Left, y, area.Width, cardHeight);
                    g.DrawRectangle(pen, card.X, card.Y, card.Width, card.Height);
                    float divider = card.Left + stripWidth;
                    g.DrawLine(pen, divider, card.Top, divider, card.Bottom);

                    // A coupon is marked paid only when status columns are on and the full,
                    // non-zero amount has been paid.
                    bool paid = sheet.WithStatus && line.Paid >= line.Amount && line.Amount > 0;
                    float bodyLeft = divider + 8f;
                    float bodyWidth = card.Right - bodyLeft - 8f;
                    g.DrawString(T("قسط " + line.No + " از " + sheet.Lines.Count), money, Brushes.Black,
                        new RectangleF(bodyLeft, card.Top + 4f, bodyWidth * 0.5f, 26f), Format(StringAlignment.Near));
                    g.DrawString(T(store), small, Brushes.DimGray, new RectangleF(bodyLeft, card.Top + 8f, bodyWidth * 0.5f, 20f),
                        Format(StringAlignment.Far));

                    float rowY = card.Top + 34f;
                    // Four detail rows share the card height left after 34 points at the top and
                    // 24 for the footer. Example: a 158-point card gives 25-point rows.
                    float rowStep = (cardHeight - 58f) / 4f;
                    var rows = new string[][]
                    {
                        new string[] { "خریدار", (sheet.Customer ?? "").Trim() },
                        new string[] { "سررسید", clsPublic.ConvertEnglishDateToPersianDate(line.Due) + "  " + clsInstallment.WeekDay(line.Due) },
                        new string[] { "مبلغ قسط", clsInstallment.Money(line.Amount) + " " + clsInstallment.UnitName },
                        new string[] { "به حروف", Words(line.Amount) }
                    };
                    for (int i = 0; i < rows.Length; i++)
                    {
                        float y2 = rowY + i * rowStep;
                        g.DrawString(T(rows[i][0] + ":"), bold, Brushes.Black,
                            new RectangleF(bodyLeft + bodyWidth - 90f, y2, 90f, rowStep), Format(StringAlignment.Near));
                        // Labels sit in a 90-point band on the right and values take the rest; row
                        // 2 (the amount) is printed in bold.
                        g.DrawString(T(rows[i][1]), i == 2 ? bold : font, Brushes.Black,
                            new RectangleF(bodyLeft, y2, bodyWidth - 94f, rowStep), Format(StringAlignment.Near));
                    }
                    // The plan number is left out of the footer when it is not positive.
                    g.DrawString(T("پرونده " + (sheet.PlanNumber > 0 ? sheet.PlanNumber + " • " : "") + "فاکتور " + sheet.InvoiceNumber),
                        small, Brushes.DimGray, new RectangleF(bodyLeft, card.Bottom - 18f, bodyWidth, 16f), Format(StringAlignment.Near));

                    // کوپن فروشنده (سمت چپ برگه)
                    float stripLeft = card.Left + 6f;
                    float stripW = stripWidth - 12f;
                    g.DrawString(T("رسید فروشنده — قسط " + line.No), bold, Brushes.Black,
                        new RectangleF(stripLeft, card.Top + 4f, stripW, 20f), Format(StringAlignment.Center));
                    g.DrawString(T(clsInstallment.Money(line.Amount)), money, Brushes.Black,
                        new RectangleF(stripLeft, card.Top + 26f, stripW, 26f), Format(StringAlignment.Center));
                    g.DrawString(T("سررسید: " + clsPublic.ConvertEnglishDateToPersianDate(line.Due)), font, Brushes.Black,
                        new RectangleF(stripLeft, card.Top + 54f, stripW, 20f), Format(StringAlignment.Center));
                    // A paid coupon shows a paid note on its receipt strip; an unpaid one shows a
                    // payment-date line and a signature caption instead.
                    if (paid)
                    {
                        g.DrawString("پرداخت شده", bold, Brushes.DimGray,
                            new RectangleF(stripLeft, card.Top + 78f, stripW, 20f), Format(StringAlignment.Center));
                    }
                    else
                    {
                        g.DrawString("تاریخ پرداخت: ........................", small, Brushes.Black,
                            new RectangleF(stripLeft, card.Top + 78f, stripW, 18f), Format(StringAlignment.Near));
                        g.DrawString("مهر و امضای دریافت‌کننده", small, Brushes.DimGray,
                            new RectangleF(stripLeft, card.Bottom - 22f, stripW, 18f), Format(StringAlignment.Center));
                    }

                    // The cursor moves down one card plus the gap, and the next line is taken for
                    // the next card.
                    y += cardHeight + gap;
                    index++;
                }
            }
        }
    }

    // ورودی و نتیجه‌ی «ثبت اقساط و چاپ دفترچه»
    internal sealed class InstallmentSaveInput
    {
        /// <summary>
        /// These fields are public and unvalidated, so any check on them happens in the code that
        /// reads them.
        /// </summary>
        public clsInstallment.InvoiceCandidate Invoice;
        public InstallmentSettings Settings;
        public InstallmentTerms Terms;
        public InstallmentSchedule Schedule;
        public List<DateTime> ManualDates;
        public decimal PrePay;
        public InstallmentPenalty PenaltyMode;
        public decimal PenaltyValue;
        public int GraceDays;
        /// <summary>
        /// Guarantee starts as an empty string, so it is not null unless a caller sets it to null.
        /// </summary>
        public string Guarantee = "";
        public bool Defer;
        public bool Notify;
        public bool SendPlan;
    }

    internal sealed class InstallmentSaveResult
    {
        /// <summary>
        /// Saved reports whether a plan was stored, and PlanId identifies that plan.
        /// </summary>
        public bool Saved;
        public long PlanId;
    }
}
