// Stand-in for the report engine (Stimulsoft): a report page with its size, margins and components, painted plainly.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using Stimulsoft.Base.Drawing;

namespace Stimulsoft.Report.Components
{
    public class StiPage : StiContainer
    {
        private readonly StiReport report;
        private StiPageOrientation orientation = StiPageOrientation.Portrait;

        public StiPage()
            : this(null)
        {
        }

        /// <summary>A new page is A4 portrait with 10 mm margins, in the report's unit.</summary>
        public StiPage(StiReport report)
        {
            this.report = report;
            Name = "Page1";
            PaperSize = PaperKind.A4;
            StiUnit unit = Unit;
            PageWidth = unit.FromMillimeters(210);
            PageHeight = unit.FromMillimeters(297);
            double margin = unit.FromMillimeters(10);
            Margins = new StiMargins(margin, margin, margin, margin);
        }

        public double PageWidth { get; set; }
        public double PageHeight { get; set; }
        public StiMargins Margins { get; set; }
        public PaperKind PaperSize { get; set; }
        public bool IsPrinted { get; set; }

        /// <summary>For a page, the width and height are those of the sheet.</summary>
        public override double Width
        {
            get { return PageWidth; }
            set { PageWidth = value; }
        }

        public override double Height
        {
            get { return PageHeight; }
            set { PageHeight = value; }
        }

        /// <summary>Turning the page swaps its sides when they do not match the new orientation.</summary>
        public StiPageOrientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                bool wide = PageWidth > PageHeight;
                if (wide != (value == StiPageOrientation.Landscape))
                {
                    double width = PageWidth;
                    PageWidth = PageHeight;
                    PageHeight = width;
                }
            }
        }

        public StiUnit Unit
        {
            get { return StiUnit.For(report != null ? report.ReportUnit : StiReportUnitType.Millimeters); }
        }

        /// <summary>
        /// Paints the page plainly: bands are stacked from the top margin, page footers sit on the
        /// bottom margin, and each text and image is drawn in its box. Data bands show their
        /// layout once; no data is bound here.
        /// </summary>
        public void Paint(Graphics g)
        {
            GraphicsState state = g.Save();
            try
            {
                // Device pixels: lengths go from the report unit to millimetres, then to pixels
                // at the device's resolution; fonts keep their own point sizes.
                g.PageUnit = GraphicsUnit.Pixel;
                double mm = Unit.ToMillimeters(1);
                SizeF k = new SizeF((float)(mm * g.DpiX / 25.4), (float)(mm * g.DpiY / 25.4));
                g.FillRectangle(Brushes.White, 0, 0, (float)PageWidth * k.Width, (float)PageHeight * k.Height);
                float left = (float)Margins.Left * k.Width;
                float top = (float)Margins.Top * k.Height;
                foreach (StiComponent component in Components)
                {
                    if (component is StiPageFooterBand)
                    {
                        float bottom = (float)(PageHeight - Margins.Bottom - component.Height) * k.Height;
                        PaintContainer(g, (StiBand)component, left, bottom, k);
                    }
                    else if (component is StiBand)
                    {
                        PaintContainer(g, (StiBand)component, left, top, k);
                        top += (float)component.Height * k.Height;
                    }
                    else
                        PaintComponent(g, component, left, (float)Margins.Top * k.Height, k);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        private static void PaintContainer(Graphics g, StiContainer container, float x, float y, SizeF k)
        {
            foreach (StiComponent component in container.Components)
                PaintComponent(g, component, x, y, k);
        }

        private static void PaintComponent(Graphics g, StiComponent component, float x, float y, SizeF k)
        {
            if (!component.Printable) return;
            RectangleF box = new RectangleF(x + (float)component.Left * k.Width, y + (float)component.Top * k.Height,
                (float)component.Width * k.Width, (float)component.Height * k.Height);
            StiContainer container = component as StiContainer;
            if (container != null)
            {
                PaintContainer(g, container, box.X, box.Y, k);
                return;
            }
            StiImage image = component as StiImage;
            if (image != null && image.Image != null)
            {
                g.DrawImage(image.Image, box);
                return;
            }
            StiText text = component as StiText;
            if (text == null) return;
            if (text.Brush != null)
                using (SolidBrush back = new SolidBrush(text.Brush.PaintColor)) g.FillRectangle(back, box);
            if (text.Border != null && text.Border.Side != StiBorderSides.None)
                using (Pen pen = new Pen(text.Border.Color, 1f)) g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
            using (StringFormat format = new StringFormat())
            using (SolidBrush ink = new SolidBrush(text.TextBrush != null ? text.TextBrush.PaintColor : Color.Black))
            {
                // Near is the reading start, so right-to-left text swaps the two sides.
                bool rtl = text.TextOptions.RightToLeft;
                format.Alignment = text.HorAlignment == StiTextHorAlignment.Center ? StringAlignment.Center
                    : (text.HorAlignment == StiTextHorAlignment.Left) != rtl ? StringAlignment.Near : StringAlignment.Far;
                format.LineAlignment = text.VertAlignment == StiVertAlignment.Top ? StringAlignment.Near : StringAlignment.Center;
                if (rtl) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                if (!text.WordWrap) format.FormatFlags |= StringFormatFlags.NoWrap;
                g.DrawString(text.Text != null ? text.Text.Value ?? "" : "", text.Font ?? SystemFonts.DefaultFont, ink, box, format);
            }
        }
    }

    public enum StiPageOrientation
    {
        Portrait,
        Landscape
    }
}
