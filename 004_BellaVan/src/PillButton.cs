/*
 * A pill-shaped WinForms button that draws itself. It is filled blue when Selected and pale blue
 * otherwise, with a darker shade while the mouse is over it, and it can show an icon-font glyph
 * beside its text. Each setter and mouse or text event calls Invalidate, and OnPaint redraws the
 * whole control from these fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>دکمهٔ قرصی شکل با نماد اختیاری؛ حالت انتخاب‌شده آبی پر است و حالت عادی آبی کم‌رنگ.</summary>
    public class PillButton : Control
    {
        /// <summary>
        /// _hot is set and cleared only by mouse enter and leave, and it only picks the hover shade
        /// of the fill.
        /// </summary>
        private bool _selected, _hot;
        private string _glyph;

        public PillButton()
        {
            // With UserPaint and double buffering, OnPaint draws everything. ResizeRedraw repaints
            // on a size change, so the rounded ends follow the new height.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Cursor = Cursors.Hand;
            Size = new Size(120, 34);
        }

        public bool Selected { get { return _selected; } set { _selected = value; Invalidate(); } }
        public string Glyph { get { return _glyph; } set { _glyph = value; Invalidate(); } }

        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnMouseEnter(System.EventArgs e) { base.OnMouseEnter(e); _hot = true; Invalidate(); }
        protected override void OnMouseLeave(System.EventArgs e) { base.OnMouseLeave(e); _hot = false; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Clearing with the parent's colour fills the corners outside the rounded path; a
            // control without a parent gets white corners.
            g.Clear(Parent != null ? Parent.BackColor : Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Using Width - 1 and Height - 1 keeps the antialiased outline inside the client area.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            Color back = _selected ? (_hot ? PageUi.BlueHot : PageUi.Blue) : (_hot ? Color.FromArgb(191, 219, 254) : PageUi.BlueSoft);
            Color fore = _selected ? Color.White : PageUi.BlueHot;
            // Half the height is passed to PageUi.Round, which is 17 for the default 34-pixel
            // height.
            using (GraphicsPath path = PageUi.Round(r, Height / 2))
            using (SolidBrush b = new SolidBrush(Enabled ? back : PageUi.Line)) g.FillPath(b, path);
            Rectangle text = r;
            // Without a glyph or the icon font, the text is centred across the whole rectangle.
            if (!string.IsNullOrEmpty(_glyph) && PageUi.HasIconFont)
            {
                Size ts = TextRenderer.MeasureText(Text, Font);
                // The text width plus 22 (an 18-pixel icon slot and a 4-pixel gap) is centred as
                // one block. For text 60 wide in a 120-wide button, total is 82 and x is 19. Right
                // to left, the icon sits at 83 and the text at 19; left to right, the icon sits at
                // 19 and the text at 41.
                int total = ts.Width + 22;
                int x = (Width - total) / 2;
                bool rtl = RightToLeft == RightToLeft.Yes;
                Rectangle icon = new Rectangle(rtl ? x + total - 18 : x, 0, 18, Height);
                PageUi.DrawGlyph(g, _glyph, fore, icon, 14F);
                text = new Rectangle(rtl ? x : x + 22, 0, ts.Width, Height);
            }
            TextRenderer.DrawText(g, Text, Font, text, Enabled ? fore : PageUi.Muted, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
