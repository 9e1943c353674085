/*
 * Turns letter pages and plain row lists into Stimulsoft reports and keeps a small per-user
 * printer setting on disk. Build walks the pages and makes one report page per form page. For
 * rich-text pages it first cuts the text into page-sized images with LetterPrint.BodyPage, then
 * gives each image its own report page with the background, header zones, watermark and cancel
 * stamp. Preview, Print and Table all run through Run, which shows a wait cursor and turns any
 * exception into a logged warning. Table numbers the pages only after Render, because the page
 * count exists only then. LetterPrintSetup reads and writes the printer name and offsets as
 * key=value lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;

namespace BellaVan.Letters
{
    // Stimulsoft printing for the letter maker.
    internal static class LetterStiPrint
    {
        // =============================================================
        #region صفحه\u200Cهای نامه
        // صفحه\u200Cهای نامه به گزارش Stimulsoft می\u200Cروند: همان متن، همان
        // قلم\u200Cها، همان جای فیلدها و همان صفحه\u200Cبندیِ لیزری
        public static StiReport Build(IList<LetterPage> pages, string title)
        {
            // Interpretation mode is set, so no report code is compiled. The running index numbers
            // report pages across every letter, which keeps component names such as Body3 or
            // Field3_2 unique in the report.
            StiReport report = NewReport(title, true);
            int index = 0;

            foreach (LetterPage entry in pages)
            {
                // A page with no paper falls back to LetterPaper.Plain, so every later call can
                // read paper margins without a null check.
                LetterPaper paper = entry.Paper ?? LetterPaper.Plain();
                LetterZones zones = LetterZones.For(entry, paper);

                // A form page never flows text, so it gets exactly one report page and its zones
                // are filled as page 1 of 1.
                if (entry.IsForm)
                {
                    StiPage page = AddPage(report, paper, ++index);
                    AddBackground(page, entry, paper, index);
                    AddHeader(page, entry, paper, index);
                    AddZones(page, zones, paper, index, 1, 1);
                    AddForm(page, entry, paper, index);
                    AddWatermark(page, paper, index);
                    if (entry.Cancelled) AddCancelled(page, paper, index);
                    continue;
                }

                using (RichTextBox box = LetterFields.NewBox(entry.Rtf))
                {
                    List<Image> images = new List<Image>();
                    int start = 0;
                    int pageNo = 0;

                    // The do-while makes at least one page even for empty text: with TextLength 0,
                    // start stays 0, the condition fails and one image is kept. The loop ends only
                    // when BodyPage moves next forward to TextLength.
                    do
                    {
                        pageNo++;
                        int next;

                        // The body bounds come from zones per page number, so the first page's
                        // body can start lower than later pages.
                        images.Add(LetterPrint.BodyPage(box, paper, zones.BodyTop(pageNo),
                            zones.BodyBottom(pageNo), start, out next));
                        start = next;
                    }
                    while (start < box.TextLength);

                    // Report pages are added only after every image exists, so AddZones can fill
                    // each header and footer with the true total, such as page 2 of 3.
                    for (int i = 0; i < images.Count; i++)
                    {
                        StiPage page = AddPage(report, paper, ++index);
                        AddBackground(page, entry, paper, index);
                        // The number/date/attachment header and the floating items go only on the
                        // letter's first page.
                        if (i == 0) AddHeader(page, entry, paper, index);
                        AddZones(page, zones, paper, index, i + 1, images.Count);

                        if (i == 0 && entry.Floating != null)
                            AddItems(page, entry, entry.Floating, paper, index);

                        // A null image still leaves a report page with its background, zones and
                        // stamps, just without body text.
                        if (images[i] != null)
                        {
                            decimal top = zones.BodyTop(i + 1);
                            StiComponentsCollection components = page.Components;
                            // The body box is given in paper coordinates and moved into page
                            // coordinates by OnPaper. Stretch without aspect ratio forces the
                            // image to fill exactly the body band BodyPage measured.
                            StiImage image = new StiImage(OnPaper(paper, paper.MarginLeft, top,
                                zones.TextWidth, zones.BodyBottom(i + 1) - top));

                            image.Name = "Body" + index;
                            image.Image = images[i];
                            image.Stretch = true;
                            image.AspectRatio = false;
                            components.Add(image);
                        }

                        AddWatermark(page, paper, index);
                        if (entry.Cancelled) AddCancelled(page, paper, index);
                    }
                }
            }

            return report;
        }

        #region چاپ
        public static void Preview(IWin32Window owner, IList<LetterPage> pages, string title,
            Action<List<long>> printed)
        {
            if (pages.Count == 0) return;

            // Building and rendering happen inside Run, so a failure in Build, Render or the
            // preview form is logged and shown instead of thrown to the caller.
            Run(owner, title, delegate
            {
                StiReport report = Build(pages, title);
                report.Render(false);

                using (LetterPreviewForm preview = new LetterPreviewForm(report, title, delegate
                {
                    // The preview form decides when this callback fires. Letters are marked
                    // printed from there, not when the preview opens.
                    MarkPrinted(pages, printed);
                }))
                    preview.ShowDialog(owner);
            });
        }

        public static void Print(IWin32Window owner, IList<LetterPage> pages, string title,
            Action<List<long>> printed)
        {
            if (pages.Count == 0) return;

            Run(owner, title, delegate
            {
                StiReport report = Build(pages, title);
                report.Render(false);

                // Letters are marked only when LetterPrinter.Print returns true.
                if (LetterPrinter.Print(owner, report, title, null))
                    MarkPrinted(pages, printed);
            });
        }

        private static void MarkPrinted(IList<LetterPage> pages, Action<List<long>> printed)
        {
            if (printed == null) return;

            // Ids of 0 or below are skipped and repeats removed. For example, pages with ids 5, 5
            // and 0 give the list [5]. An empty list never reaches the callback.
            List<long> ids = pages.Where(delegate(LetterPage p) { return p.LetterId > 0L; })
                                  .Select(delegate(LetterPage p) { return p.LetterId; })
                                  .Distinct().ToList();

            if (ids.Count > 0) printed(ids);
        }
        #endregion
        #endregion

        // =============================================================
        #region سند ساده
        // ردیف\u200Cها به\u200Cاندازهٔ خودشان قد می\u200Cکشند
        public static void Table(IWin32Window owner, string title, string[] headers, float[] weights,
            IList<string[]> rows, bool preview)
        {
            // NumberPages has to run after Render, because the footer text is written into
            // rendered pages and the total count is known only then.
            Run(owner, title, delegate
            {
                StiReport report = TableReport(title, headers, weights, rows);
                report.Render(false);
                NumberPages(report); // پایین هر صفحه «صفحه ۳ از ۱۲»

                if (preview) report.Show(owner, true);
                else report.Print(true);
            });
        }

        /// <summary>
        /// Every value is bound as a string column named c0, c1 and so on in a DataTable registered
        /// as List. Synchronize is needed so the data band can find the source by that name.
        /// </summary>
        public static StiReport TableReport(string title, string[] headers, float[] weights,
            IList<string[]> rows)
        {
            StiReport report = NewReport(title, false);

            DataTable table = new DataTable("List");
            for (int i = 0; i < headers.Length; i++) table.Columns.Add("c" + i, typeof(string));
            // Each row is fitted to the header count: a short row is padded with empty strings,
            // null cells become empty, extra cells are dropped, and each value passes through
            // clsDigits.Convert.
            foreach (string[] row in rows) table.Rows.Add(Enumerable.Range(0, headers.Length)
                .Select(delegate(int c) { return clsDigits.Convert(c < row.Length ? row[c] ?? "" : ""); })
                .ToArray<object>());

            report.RegData("List", table);
            report.Dictionary.Synchronize();

            StiPage page = new StiPage(report);
            page.Name = "Page1";
            page.PaperSize = PaperKind.A4;
            // Wide tables turn landscape. For example, five columns weighted 3, 3, 3, 2, 2 sum to
            // 13, which is more than 12, so the page is landscape even with only five columns.
            bool landscape = headers.Length > 6 || weights.Sum() > 12f;
            page.Orientation = landscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait;
            page.PageWidth = landscape ? 297d : 210d;
            page.PageHeight = landscape ? 210d : 297d;
            // The margins are 12 mm on the left and 10 mm elsewhere, so the usable width is 188 mm
            // in portrait and 275 mm in landscape.
            page.Margins = new StiMargins(12d, 10d, 10d, 10d);
            report.Pages.Add(page);

            double width = page.PageWidth - page.Margins.Left - page.Margins.Right;
            const double rowHeight = 7.5d;
            const double titleHeight = 16d;
            const double footerHeight = 7d;
            Color ink = Color.FromArgb(17, 24, 39);
            Color subInk = Color.FromArgb(100, 116, 139);
            Color rule = Color.FromArgb(148, 163, 184);
            Color headBack = Color.FromArgb(241, 245, 249);

            StiReportTitleBand titleBand = new StiReportTitleBand();
            titleBand.Name = "TitleBand";
            titleBand.Height = titleHeight;
            page.Components.Add(titleBand);

            StiText titleText = Text("Title", new RectangleD(0d, 0d, width, 9d), Safe(title),
                new Font("Tahoma", 13f, FontStyle.Bold), ink, 1);
            titleBand.Components.Add(titleText);

            titleBand.Components.Add(Text("PrintDate", new RectangleD(0d, 9d, width, 6d),
                clsDigits.Convert("تاریخ چاپ: " + clsDateInput.ToText(clsDateInput.Today)
                    + "      " + rows.Count + " ردیف"),
                new Font("Tahoma", 8f), subInk, 1));

            StiHeaderBand headerBand = new StiHeaderBand();
            headerBand.Name = "HeaderBand";
            headerBand.Height = rowHeight;
            // The header band repeats on every page, so column titles follow the rows onto each
            // new page.
            headerBand.PrintOnAllPages = true;
            page.Components.Add(headerBand);

            StiDataBand dataBand = new StiDataBand();
            dataBand.Name = "DataBand";
            dataBand.DataSourceName = "List";
            dataBand.Height = rowHeight;
            dataBand.CanGrow = true;
            page.Components.Add(dataBand);

            float totalWeight = weights.Sum();
            // Columns are laid out right to left: cursor starts at the right edge and each cell's
            // width is subtracted. With width 188 and weights 1 and 3, header 0 is 47 mm wide at x
            // 141 and header 1 is 141 mm wide at x 0.
            double cursor = width;
            for (int i = 0; i < headers.Length; i++)
            {
                double cellWidth = width * weights[i] / totalWeight;
                cursor -= cellWidth;

                StiText head = Text("Head" + i, new RectangleD(cursor, 0d, cellWidth, rowHeight), Safe(headers[i]),
                    new Font("Tahoma", 8.5f, FontStyle.Bold), ink, 1);
                head.Brush = new StiSolidBrush(headBack);
                head.Border = new StiBorder(StiBorderSides.All, rule, 1d, StiPenStyle.Solid);
                headerBand.Components.Add(head);

                StiText cell = Text("Cell" + i, new RectangleD(cursor, 0d, cellWidth, rowHeight),
                    "{List.c" + i + "}", new Font("Tahoma", 8.5f), ink, 0);
                cell.Border = new StiBorder(StiBorderSides.All, rule, 1d, StiPenStyle.Solid);
                cell.Margins = new StiMargins(1.5d, 1.5d, 0.5d, 0.5d);
                cell.CanGrow = true;      // شرحِ بلند ردیف را بالا می\u200Cبرد
                cell.GrowToHeight = true; // خانهٔ همسایه هم هم\u200Cقد می\u200Cشود
                dataBand.Components.Add(cell);
            }

            StiPageFooterBand footerBand = new StiPageFooterBand();
            footerBand.Name = "FooterBand";
            footerBand.Height = footerHeight;

            page.Components.Add(footerBand);
            // The footer starts empty. NumberPages later finds it by its PageNumber name prefix
            // and writes the page text into it.
            footerBand.Components.Add(Text("PageNumber", new RectangleD(0d, 1d, width, 6d),
                "", new Font("Tahoma", 8f), subInk, 1));

            return report;
        }

        // «صفحه ۳ از ۱۲» روی هر صفحهٔ ساخته\u200Cشده
        public static void NumberPages(StiReport report)
        {
            // Both the report and its CompiledReport are checked, whichever has rendered pages.
            // Distinct stops a double pass when both are the same object.
            foreach (StiReport target in new[] { report, report.CompiledReport }
                                         .Where(delegate(StiReport x) { return x != null && x.RenderedPages != null; })
                                         .Distinct())
            {
                int count = target.RenderedPages.Count;
                for (int i = 0; i < count; i++)
                {
                    // Only texts whose names start with PageNumber are touched. Page i of count
                    // rendered pages gets i + 1, so the third of twelve reads 3 of 12.
                    foreach (StiText stamp in target.RenderedPages[i].GetComponents()
                        .OfType<StiText>()
                        .Where(delegate(StiText t) { return t.Name.StartsWith("PageNumber", StringComparison.Ordinal); }))
                        stamp.Text = clsDigits.Convert("صفحه " + (i + 1) + " از " + count);
                }
            }
        }
        #endregion

        #region صفحه‌ها
        /// <summary>
        /// Units are millimetres, which matches the decimal paper sizes copied in AddPage. Clearing
        /// Pages leaves the report empty, so only pages added by the callers appear.
        /// </summary>
        private static StiReport NewReport(string title, bool interpret)
        {
            StiReport report = new StiReport();
            report.ReportUnit = StiReportUnitType.Millimeters;

            if (interpret) report.CalculationMode = StiCalculationMode.Interpretation;
            report.ReportName = Safe(title);
            report.ReportAlias = Safe(title);

            report.Pages.Clear();
            return report;
        }

        /// <summary>
        /// The page name carries the shared index, and the paper's margins are copied in left,
        /// right, top, bottom order.
        /// </summary>
        private static StiPage AddPage(StiReport report, LetterPaper paper, int n)
        {
            StiPage page = new StiPage(report);
            page.Name = "Page" + n;
            page.PaperSize = LetterPrint.KindOf(paper.PaperKind);
            page.Orientation = paper.Landscape ? StiPageOrientation.Landscape : StiPageOrientation.Portrait;
            page.PageWidth = (double)paper.PageWidth;
            page.PageHeight = (double)paper.PageHeight;
            page.Margins = new StiMargins((double)paper.MarginLeft, (double)paper.MarginRight,
                (double)paper.MarginTop, (double)paper.MarginBottom);

            report.Pages.Add(page);
            return page;
        }

        // ناحیهٔ محتوا در مختصات خود صفحه، صفر روی گوشهٔ بالای چپ
        private static RectangleD Content(LetterPaper paper)
        {
            // The result is the area inside the margins, starting at the page's own origin.
            // AddCancelled uses it so the stamp stays off the margins.
            return new RectangleD(0d, 0d, (double)(paper.PageWidth - paper.MarginLeft - paper.MarginRight),
                (double)(paper.PageHeight - paper.MarginTop - paper.MarginBottom));
        }

        /// <summary>
        /// This shifts paper coordinates by the margins. For example, with a 20 mm left margin, x
        /// 20 becomes 0 and x 0 becomes -20, so a box can reach into the margin.
        /// </summary>
        private static RectangleD OnPaper(LetterPaper paper, decimal x, decimal y, decimal w, decimal h)
        {
            return new RectangleD((double)(x - paper.MarginLeft), (double)(y - paper.MarginTop), (double)w, (double)h);
        }

        // پس\u200Cزمینهٔ تصویری خود کاغذ
        private static void AddBackground(StiPage page, LetterPage letter, LetterPaper paper, int n)
        {
            // The background covers the whole sheet, margins included, by starting at the negative
            // margin offsets. Each page gets its own clone of the image. Printable follows the
            // letter's PrintsBackground flag, so the image can appear in the preview without being
            // printed.
            Image background = LetterPrint.BackgroundOf(paper);
            if (background == null) return;

            StiComponentsCollection components = page.Components;
            StiImage image = new StiImage(OnPaper(paper, 0, 0, paper.PageWidth, paper.PageHeight));

            image.Name = "Background" + n;
            image.Image = (Image)background.Clone();
            image.Stretch = true;
            image.AspectRatio = false;
            image.Printable = letter.PrintsBackground;
            components.Add(image);
        }

        /// <summary>
        /// The watermark fills the whole sheet, centred and rotated by the paper's angle. Wrapping
        /// is turned off so the angled line is not broken.
        /// </summary>
        private static void AddWatermark(StiPage page, LetterPaper paper, int n)
        {
            if (!paper.HasWatermark) return;

            Font font = LetterPrint.SafeFont(paper.WatermarkFont, (float)paper.WatermarkSize,
                paper.WatermarkBold ? FontStyle.Bold : FontStyle.Regular);
            StiText text = Text("Watermark" + n, OnPaper(paper, 0, 0, paper.PageWidth, paper.PageHeight),
                clsDigits.Convert(Safe(paper.WatermarkText)), font,
                Color.FromArgb(paper.WatermarkColor), 1);

            text.Angle = (float)paper.WatermarkAngle;
            text.WordWrap = false;
            page.Components.Add(text);
        }

        /// <summary>
        /// The header and footer are each drawn only when zones enables them for this page number.
        /// Each one is an image rendered by RtfBlock at the same width and height as its report
        /// box, so stretching it does not distort it. The page number and count let the filled text
        /// show this page's position.
        /// </summary>
        private static void AddZones(StiPage page, LetterZones zones, LetterPaper paper, int n,
            int pageNo, int count)

        {
            if (zones.HeaderOn(pageNo))
            {
                StiComponentsCollection components = page.Components;

                StiImage image = new StiImage(OnPaper(paper, paper.MarginLeft, paper.HeaderTop,
                    zones.TextWidth, zones.HeaderH + 3m));

                image.Name = "HeaderZone" + n;
                image.Image = LetterPrint.RtfBlock(zones.FilledHeader(pageNo, count),
                    zones.TextWidth, zones.HeaderH + 3m);
                image.Stretch = true;
                image.AspectRatio = false;
                components.Add(image);
            }

            if (zones.FooterOn(pageNo))
            {
                StiComponentsCollection components = page.Components;
                StiImage image = new StiImage(OnPaper(paper, paper.MarginLeft, zones.FooterTop,
                    zones.TextWidth, zones.FooterBoxH));

                image.Name = "FooterZone" + n;
                image.Image = LetterPrint.RtfBlock(zones.FilledFooter(pageNo, count),
                    zones.TextWidth, zones.FooterBoxH);
                image.Stretch = true;
                image.AspectRatio = false;
                components.Add(image);
            }
        }

        // سرِ فرم: شماره و تاریخ و پیوست.
        private static void AddHeader(StiPage page, LetterPage letter, LetterPaper paper, int n)
        {
            // A header font size of zero or less falls back to 10 pt.
            Font font = LetterPrint.SafeFont(paper.HeaderFont,
                (float)(paper.HeaderFontSize > 0 ? paper.HeaderFontSize : 10m),
                FontStyle.Bold);

            HeaderItem(page, paper, font, "Number" + n, "شماره:", letter.Number, paper.NumberX, paper.NumberY);
            HeaderItem(page, paper, font, "Date" + n, "تاریخ:", letter.Date, paper.DateX, paper.DateY);
            HeaderItem(page, paper, font, "Attachment" + n, "پیوست:", letter.Attachment,
                paper.AttachX, paper.AttachY);
        }

        /// <summary>
        /// A negative x or y turns the item off. With labels hidden, an empty value leaves nothing
        /// to draw, so it is skipped.
        /// </summary>
        private static void HeaderItem(StiPage page, LetterPaper paper, Font font, string name,
            string caption, string value, decimal x, decimal y)
        {
            if (x < 0 || y < 0) return;

            value = clsDigits.Convert(value ?? "");
            string content = paper.ShowHeaderLabels ? caption + " " + value : value;
            if (content.Trim().Length == 0) return;

            // x is the box's right edge, for right-to-left text, and the box is at most 100 mm
            // wide. At x 40 it runs from 0 to 40; at x 150 it runs from 50 to 150. Its height is
            // 0.6 times the point size, so a 10 pt font gives 6 mm.
            decimal width = Math.Min(100m, x);
            StiText text = Text(name, OnPaper(paper, x - width, y, width, (decimal)(font.SizeInPoints * .6f)),
                content, font, Color.Black, 0);
            text.WordWrap = false;
            text.VertAlignment = StiVertAlignment.Top;
            page.Components.Add(text);
        }

        private static void AddForm(StiPage page, LetterPage letter, LetterPaper paper, int n)
        {
            AddItems(page, letter, letter.Items, paper, n);
        }

        /// <summary>
        /// The field counter runs across every item, so names stay unique even when one item yields
        /// several lines.
        /// </summary>
        private static void AddItems(StiPage page, LetterPage letter, List<FormItem> items,
            LetterPaper paper, int n)
        {
            int field = 0;

            foreach (FormItem item in items)
            {
                Font font = LetterPrint.SafeFont(item.Font, (float)(item.Size > 0 ? item.Size : 10m),
                    item.Bold ? FontStyle.Bold : FontStyle.Regular);

                // Each line ItemLines yields sits at the item's Y plus that line's offset. The
                // line gets its own font size from FitSize.
                foreach (KeyValuePair<string, decimal> entry in LetterPrint.ItemLines(letter, item, false))
                {
                    string content = clsDigits.Convert(entry.Key);
                    Font atFit = LetterPrint.SafeFont(item.Font, LetterPrint.FitSize(content, item),
                        item.Bold ? FontStyle.Bold : FontStyle.Regular);
                    StiText text = Text("Field" + n + "_" + (++field), OnPaper(paper, item.X, item.Y + entry.Value, item.W, item.H),
                        content, atFit, Color.Black, item.Align);
                    text.WordWrap = false;
                    page.Components.Add(text);
                }
            }
        }

        // مهر باطل
        private static void AddCancelled(StiPage page, LetterPaper paper, int n)
        {
            // The stamp fills the content area in translucent red at 30 degrees, drawn last so it
            // lies over the page's other components.
            StiText text = Text("Cancelled" + n, Content(paper), "باطل شد",
                new Font("Tahoma", 60f, FontStyle.Bold), Color.FromArgb(70, 220, 38, 38), 1);
            text.Angle = 30f;
            text.WordWrap = false;
            page.Components.Add(text);
        }

        /// <summary>
        /// Align 2 means right, 1 means centre, and any other value means left. Every text is
        /// right-to-left and vertically centred. Wrapping is on by default, and callers that need
        /// one line turn it off.
        /// </summary>
        private static StiText Text(string name, RectangleD rect, string text, Font font,
            Color color, byte align)
        {
            StiText result = new StiText(rect);
            result.Name = name;
            result.Text = text;
            result.Font = font;
            result.TextBrush = new StiSolidBrush(color);
            result.HorAlignment = align == 2 ? StiTextHorAlignment.Right
                : align == 1 ? StiTextHorAlignment.Center : StiTextHorAlignment.Left;
            result.VertAlignment = StiVertAlignment.Center;
            result.WordWrap = true;
            result.TextOptions.RightToLeft = true;
            return result;
        }

        /// <summary>
        /// A null becomes empty, and curly braces become parentheses so Stimulsoft does not read
        /// user text as an expression.
        /// </summary>
        private static string Safe(string text)
        {
            return (text ?? "").Replace("{", "(").Replace("}", ")");
        }

        /// <summary>
        /// The previous cursor is restored in finally, even after a failure. An exception is logged
        /// with the title and shown to the user, and is not rethrown.
        /// </summary>
        private static void Run(IWin32Window owner, string title, Action action)
        {
            Cursor old = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "چاپ Stimulsoft نامه\u200Cنگاری: " + title);
                AppMessageBox.Show(owner, "چاپ با خطا روبرو شد:\n" + ex.Message, title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor.Current = old;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds the chosen printer name and the X and Y offsets for letter printing, stored in a
    /// per-user settings file.
    /// </summary>
    internal sealed class LetterPrintSetup
    {
        public string Printer = "";

        public float OffsetX;
        public float OffsetY;

        /// <summary>
        /// The file lives in a fixed subfolder of the user's roaming application data, so each
        /// Windows user keeps separate settings.
        /// </summary>
        private static string FilePath
        {
            get
            {
                return System.IO.Path.Combine(
                    System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IHesab"),
                    "LetterPrint.ini");
            }
        }

        /// <summary>
        /// Writes with the invariant culture and at most two decimals: 2.5 becomes "2.5" and 3
        /// becomes "3". Load can then read the value back with the same culture.
        /// </summary>
        private static string F(float v)
        {
            return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Persian and Arabic-Indic digits become ASCII digits; the slash, the Arabic decimal
        /// separator and the comma become a dot; and the minus sign becomes '-'. For example, "۱٫۵"
        /// becomes "1.5" and gives 1.5. Text that still fails to parse returns the fallback.
        /// </summary>
        public static float Parse(string text, float fallback)
        {
            if (string.IsNullOrWhiteSpace(text)) return 0f;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in text.Trim())
            {
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰'))); // ۰-۹
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠'))); // ٠-٩
                else if (c == '/' || c == '٫' || c == ',') sb.Append('.');
                else if (c == '−') sb.Append('-');
                else sb.Append(c);
            }
            string s = sb.ToString();
            float value;
            return float.TryParse(s,
                System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture,
                out value)
                ? value : fallback;
        }

        public static LetterPrintSetup Load()
        {
            LetterPrintSetup setup = new LetterPrintSetup();
            try
            {
                string path = FilePath;
                if (System.IO.File.Exists(path))
                {
                    foreach (string line in System.IO.File.ReadAllLines(path, System.Text.Encoding.UTF8))
                    {
                        // A line with no '=' or with '=' first has no key and is skipped. Unknown
                        // keys are ignored, and a later repeat of a key overrides an earlier one.
                        int split = line.IndexOf('=');
                        if (split <= 0) continue;

                        string key = line.Substring(0, split).Trim();
                        string value = line.Substring(split + 1).Trim();
                        float number;
                        switch (key)
                        {
                            case "Printer": setup.Printer = value; break;
                            case "OffsetX":
                                // An offset that fails to parse keeps its default of 0, and the
                                // other keys still load.
                                if (float.TryParse(value, System.Globalization.NumberStyles.Float,
                                    System.Globalization.CultureInfo.InvariantCulture, out number))
                                    setup.OffsetX = number;
                                break;
                            case "OffsetY":
                                if (float.TryParse(value, System.Globalization.NumberStyles.Float,
                                    System.Globalization.CultureInfo.InvariantCulture, out number))
                                    setup.OffsetY = number;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read error is logged, and the setup read so far, or the defaults, is
                // returned.
                clsErrorLog.Write(ex, "خواندن تنظیم جای چاپ نامه");
            }
            return setup;
        }

        public void Save()
        {
            try
            {
                // The folder is created first so the first save works. The file is written as
                // UTF-8 without a byte-order mark.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
                System.IO.File.WriteAllLines(FilePath, new[]
                {
                    "Printer=" + Printer,
                    "OffsetX=" + F(OffsetX),
                    "OffsetY=" + F(OffsetY)
                }, new System.Text.UTF8Encoding(false));
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیم جای چاپ نامه");
            }
        }

        // اگر نام چاپگر در سیستم نباشد، چاپگر پیش\u200Cفرض ویندوز باقی می‌ماند
        public void Apply(PrinterSettings printer)
        {
            // An empty name leaves the printer as it is. Otherwise the name must match an
            // installed printer exactly, including case, before it is assigned.
            if (Printer.Length == 0) return;

            foreach (string name in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                if (name == Printer) { printer.PrinterName = Printer; break; }
        }
    }
}
