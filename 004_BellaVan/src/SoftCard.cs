using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// کارت سفید گوشه‌گرد روی زمینهٔ صفحه، با فاصلهٔ پایین (GapBottom). با عنوان، کارت سربرگ است:
    /// نماد، عنوان، زیرعنوان و یک برچسب وضعیت (Chip) در سمت دیگر.
    /// </summary>
    public class SoftCard : Panel
    {
        private string _glyph, _title, _subtitle, _chip;
        private Color _chipBack, _chipFore;

        public SoftCard()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = PageUi.Surface;
        }

        /// <summary>فاصلهٔ خالی زیر کارت تا کارت بعدی.</summary>
        public int GapBottom
        {
            get { return 10; }
        }

        public string Glyph { get { return _glyph; } set { _glyph = value; Invalidate(); } }
        public string Title { get { return _title; } set { _title = value; Invalidate(); } }
        public string Subtitle { get { return _subtitle; } set { _subtitle = value; Invalidate(); } }
        /// <summary>خانوادهٔ قلم زیرعنوان؛ خالی یعنی همان قلم کارت.</summary>
        public string SubtitleFontFamily { get; set; }

        /// <summary>برچسب وضعیت سربرگ؛ متن خالی آن را برمی‌دارد.</summary>
        public void SetChip(string text, Color back, Color fore)
        {
            _chip = text;
            _chipBack = back;
            _chipFore = fore;
            Invalidate();
        }

        protected Rectangle CardBounds
        {
            get { return new Rectangle(0, 0, Width - 1, Height - GapBottom - 1); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Parent != null ? Parent.BackColor : PageUi.Surface);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle card = CardBounds;
            if (card.Width <= 2 || card.Height <= 2) return;
            using (GraphicsPath path = PageUi.Round(card, 12))
            {
                using (SolidBrush b = new SolidBrush(Color.White)) g.FillPath(b, path);
                using (Pen p = new Pen(PageUi.Line)) g.DrawPath(p, path);
            }
            if (string.IsNullOrEmpty(_title)) return;

            bool rtl = RightToLeft == RightToLeft.Yes;
            int box = 44, pad = 16;
            Rectangle icon = new Rectangle(rtl ? card.Right - pad - box : card.X + pad, card.Y + (card.Height - box) / 2, box, box);
            using (GraphicsPath ip = PageUi.Round(icon, 10))
            using (SolidBrush b = new SolidBrush(PageUi.BlueSoft)) g.FillPath(b, ip);
            PageUi.DrawGlyph(g, _glyph, PageUi.Blue, icon, 20F);

            int chipW = 0;
            if (!string.IsNullOrEmpty(_chip))
            {
                Size size = TextRenderer.MeasureText(_chip, Font);
                chipW = size.Width + 20;
                Rectangle chip = new Rectangle(rtl ? card.X + pad : card.Right - pad - chipW, card.Y + (card.Height - 28) / 2, chipW, 28);
                using (GraphicsPath cp = PageUi.Round(chip, 14))
                using (SolidBrush b = new SolidBrush(_chipBack)) g.FillPath(b, cp);
                TextRenderer.DrawText(g, _chip, Font, chip, _chipFore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            int textW = card.Width - box - pad * 3 - (chipW > 0 ? chipW + pad : 0);
            int textX = rtl ? icon.X - pad - textW : icon.Right + pad;
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | (rtl ? TextFormatFlags.Right | TextFormatFlags.RightToLeft : TextFormatFlags.Left);
            using (Font bold = new Font(Font.FontFamily, Font.Size + 2, FontStyle.Bold, GraphicsUnit.Point, 178))
                TextRenderer.DrawText(g, _title, bold, new Rectangle(textX, card.Y + card.Height / 2 - 26, textW, 26), PageUi.Ink, flags | TextFormatFlags.Bottom);
            if (!string.IsNullOrEmpty(_subtitle))
                using (Font sub = new Font(string.IsNullOrEmpty(SubtitleFontFamily) ? Font.FontFamily.Name : SubtitleFontFamily, Font.Size - 1, FontStyle.Regular, GraphicsUnit.Point, 178))
                    TextRenderer.DrawText(g, _subtitle, sub, new Rectangle(textX, card.Y + card.Height / 2 + 2, textW, 22), PageUi.Muted, flags | TextFormatFlags.Top);
        }
    }
}
