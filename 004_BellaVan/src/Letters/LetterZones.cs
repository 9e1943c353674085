using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// How much of a page the masthead and the footer take. Measured once, before
    /// the body is split into pages, with both filled in as for page 1 of 1.
    /// All lengths are in millimetres.
    /// </summary>
    internal sealed class LetterZones
    {
        // Space kept between the header or footer and the body, in mm.
        private const decimal Gap = 2m;

        // Added to the footer's measured height for its box, in mm.
        public const decimal Slack = 3m;

        private readonly LetterPaper paper;
        private readonly LetterPage page;

        public readonly decimal HeaderH, FooterH;

        private LetterZones(LetterPage page, LetterPaper paper)
        {
            this.page  = page;
            this.paper = paper;

            // Both fragments are measured with page 1 of 1 in the page fields, so the heights do
            // not depend on the real page count.
            if (paper.HasHeader) HeaderH = Measure(Filled(paper.HeaderRtf, 1, 1));
            if (paper.HasFooter) FooterH = Measure(Filled(paper.FooterRtf, 1, 1));
        }

        public static LetterZones For(LetterPage page, LetterPaper paper)
        {
            // A null paper becomes Plain(), so later members never see a null paper.
            return new LetterZones(page, paper ?? LetterPaper.Plain());
        }

        /// <summary>The width between the paper's left and right margins.</summary>
        public decimal TextWidth
        {
            get { return paper.PageWidth - paper.MarginLeft - paper.MarginRight; }
        }

        public bool HeaderOn(int pageNo)
        {
            return HeaderH > 0m && (pageNo > 1 || paper.HeaderFirstPage);
        }

        public bool FooterOn(int pageNo)
        {
            return FooterH > 0m && (pageNo > 1 || paper.HeaderFirstPage);
        }

        public decimal BodyTop(int pageNo)
        {
            // Example: HeaderTop 10 and HeaderH 25 give 37, which beats a MarginTop of 30.
            if (!HeaderOn(pageNo)) return paper.MarginTop;

            decimal bottom = paper.HeaderTop + HeaderH;
            return Math.Max(paper.MarginTop, bottom + Gap);
        }

        public decimal BodyBottom(int pageNo)
        {
            // Example on a 297 mm page: FooterBottom 10, FooterH 15 and Gap 2 give 27. That beats
            // a MarginBottom of 20, so the body ends at 270.
            decimal margin = FooterOn(pageNo)
                ? Math.Max(paper.MarginBottom,
                           paper.FooterBottom + FooterH + Gap)
                : paper.MarginBottom;

            return paper.PageHeight - margin;
        }

        /// <summary>Where the footer BOX starts.</summary>
        public decimal FooterTop
        {
            get { return paper.PageHeight - paper.FooterBottom - FooterH; }
        }

        /// <summary>Slightly taller than the measured text, and no further down the
        /// page than the paper's bottom edge.</summary>
        public decimal FooterBoxH
        {
            // PageHeight - FooterTop equals FooterBottom + FooterH, so the slack is cut to
            // FooterBottom. With FooterBottom 1 the box is FooterH + 1.
            get { return Math.Min(FooterH + Slack, paper.PageHeight - FooterTop); }
        }

        public string FilledHeader(int pageNo, int count)
        {
            return Filled(paper.HeaderRtf, pageNo, count);
        }

        public string FilledFooter(int pageNo, int count)
        {
            return Filled(paper.FooterRtf, pageNo, count);
        }

        private string Filled(string rtf, int pageNo, int count)
        {
            // The company's details first, then the letter's own values over them,
            // then the letter's date, attachment and the page numbering.
            var values = new Dictionary<string, string>();
            // Later writes replace earlier ones under the same key. The fixed keys below therefore
            // override any the letter's own values carry.
            LetterFields.AddCompany(values);
            if (page != null && page.Values != null)
                foreach (KeyValuePair<string, string> v in page.Values) values[v.Key] = v.Value;
            if (page != null)
            {
                values["تاریخ نامه"] = page.Date ?? "";
                values["پیوست"] = page.Attachment ?? "";
            }
            values["شماره صفحه"] = pageNo.ToString(CultureInfo.InvariantCulture);
            values["تعداد صفحات"] = count.ToString(CultureInfo.InvariantCulture);

            // With no page, only company values and page numbers are filled, and the number is
            // empty.
            string number = page == null ? "" : page.Number;
            return LetterFields.ReplaceNumber(LetterFields.Fill(rtf, values), number);
        }

        // Measured the way the fragment will actually be printed — through the
        // control, at the text width.
        private decimal Measure(string rtf)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            using (RichTextBox box = LetterFields.NewBox(rtf))
            {
                float dpi = g.DpiX;

                box.ScrollBars = RichTextBoxScrollBars.None;
                // 170 mm at 96 dpi is 170 / 25.4 * 96 ≈ 643 px. The box is never narrower than 50
                // px.
                box.Width = Math.Max(50, (int)Math.Round((float)TextWidth / 25.4f * dpi));

                int px = RtfFormat.ContentHeight(box);
                // 151 px at 96 dpi is about 39.95 mm, which rounds to 40.0. Nothing measures under
                // 4 mm, even an empty fragment.
                return Math.Max(4m, Math.Round((decimal)(px / dpi * 25.4f), 1));
            }
        }
    }
}
