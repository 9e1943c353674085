/*
 * A custom-painted radio button that acts as a selectable tile for one product field type, showing
 * an icon and a label centred together. Mouse, check, focus and enabled changes each call
 * Invalidate, and OnPaint redraws the whole tile from the hover flag and the inherited Checked,
 * Focused and Enabled state. The two icon images are built on the first paint, reused after that,
 * and released in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BellaVan;

namespace BellaVan
{
    // کارت دوحالته نوع فیلد در دیالوگ افزودن: تراشهٔ آیکون-متن با رنگ تأکید
    // برای حالت انتخاب‌شده و حلقهٔ فوکوس (رادیو در جای چک‌باکس)
    internal class FieldTypeTile : RadioButton
    {
        private static readonly Color Border = Color.FromArgb(209, 213, 219);
        private static readonly Color BorderHover = Color.FromArgb(148, 163, 184);
        private static readonly Color CheckedBack = Color.FromArgb(239, 246, 255);
        private static readonly Color CheckedInk = Color.FromArgb(30, 64, 175);
        private readonly string glyph;
        private Image icon;
        private Image iconChecked;
        private bool hover;

        public FieldTypeTile(ProductFieldType type)
        {
            // With UserPaint set, OnPaint draws the whole control, including the check circle's
            // area. Double buffering prevents flicker, and ResizeRedraw repaints the tile after a
            // size change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            FieldType = type;
            // The number from Glyph is cast to a single character, which ButtonStyler.RenderIcon
            // later draws as the icon.
            glyph = ((char)Glyph(type)).ToString();
            // MultiLine and List get their own short captions here, and every other type takes its
            // label from ProductCustomField.TypeName.
            Text = type == ProductFieldType.MultiLine ? "چند سطری"
                : type == ProductFieldType.List ? "از لیست"
                : ProductCustomField.TypeName(type);
            Font = CheckFormKit.Regular(8.75f);
            AutoSize = false;
            Cursor = Cursors.Hand;
            RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        }

        public ProductFieldType FieldType { get; private set; }

        // آیکون هر نوع — همان آیکون‌های شبکهٔ فیلدها و قالب ستون‌ها
        private static int Glyph(ProductFieldType type)
        {
            switch (type)
            {
                case ProductFieldType.Number: return 59631;
                case ProductFieldType.Amount: return 59591;
                case ProductFieldType.Date: return 59271;
                case ProductFieldType.YesNo: return 59198;
                case ProductFieldType.List: return 59645;
                case ProductFieldType.MultiLine: return 59618;
                default: return 59602;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The hover flag only changes the fill and border colours, so each change needs a
            // repaint.
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            // Checked, focus and enabled state all feed into OnPaint, so each of these handlers
            // repaints the tile.
            Invalidate();
            base.OnCheckedChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The whole client area is cleared to the parent's background first, so the corners
            // outside the rounded shape blend in; white is used when there is no parent.
            using (var backBrush = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(backBrush, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The 2.5-pixel inset leaves room for the focus ring, which is inflated by 1.5 and
            // drawn with a 3-pixel pen.
            var rect = new RectangleF(2.5f, 2.5f, Width - 5, Height - 5);
            // The corner radius is a quarter of the height, clamped to the range 4 to 10. For
            // example, a height of 24 gives 6, a height of 60 gives 10, and a height of 12 gives
            // 4.
            var radius = Math.Max(4f, Math.Min(10f, Height / 4f));
            // حلقهٔ فوکوس این برنامه: هالهٔ رنگ تأکید پیرامون کادر
            if (Focused && Enabled)
            {
                var ring = rect;
                ring.Inflate(1.5f, 1.5f);
                using (var path = LoginPaint.RoundedRect(ring, radius + 1.5f))
                using (var pen = new Pen(Color.FromArgb(70, CheckFormKit.Accent), 3f))
                    g.DrawPath(pen, path);
            }
            using (var path = LoginPaint.RoundedRect(rect, radius))
            {
                // The fill colour is chosen in priority order: disabled grey, then the checked
                // tint, then the hover colour, and otherwise white.
                using (var brush = new SolidBrush(!Enabled ? Color.FromArgb(243, 244, 246)
                    : Checked ? CheckedBack : hover ? CheckFormKit.HeaderBack : Color.White))
                    g.FillPath(brush, path);
                // The accent border needs both checked and enabled. The thicker 1.5 pen follows
                // Checked alone, so it stays when the tile is disabled.
                using (var pen = new Pen(Checked && Enabled ? CheckFormKit.Accent
                    : hover ? BorderHover : Border, Checked ? 1.5f : 1f))
                    g.DrawPath(pen, path);
            }
            g.SmoothingMode = SmoothingMode.Default;

            // Muted and accent versions of the icon are rendered once at 16 pixels and cached for
            // every later paint.
            if (icon == null)
            {
                icon = ButtonStyler.RenderIcon(glyph, CheckFormKit.Muted, 16);
                iconChecked = ButtonStyler.RenderIcon(glyph, CheckFormKit.Accent, 16);
            }
            // آیکون و متن به‌صورت یک گروه در مرکز کادر (RTL): آیکون سمت راست گروه
            var img = Checked && Enabled ? iconChecked : icon;
            var flags = TextFormatFlags.Right | TextFormatFlags.RightToLeft
                | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            var textWidth = TextRenderer.MeasureText(g, Text, Font,
                new Size(int.MaxValue, Height), flags).Width + 2;
            // The text gets the width left after the icon, a 6-pixel gap and 12 pixels of margin.
            // Longer text is clipped to that width and ends with an ellipsis.
            var maxText = Width - img.Width - 6 - 12;
            if (textWidth > maxText)
            {
                textWidth = maxText;
                flags = flags | TextFormatFlags.EndEllipsis;
            }
            // The icon and text form one group centred in the tile. With Width 120, an icon 16
            // wide and text 50 wide, the group right edge is 96, the icon spans 80 to 96, and the
            // text spans 40 to 90.
            var groupRight = (Width + img.Width + 6 + textWidth) / 2;
            g.DrawImage(img, groupRight - img.Width, (Height - img.Height) / 2, img.Width, img.Height);
            groupRight -= img.Width + 6;
            var ink = !Enabled ? CheckFormKit.Muted : Checked ? CheckedInk : CheckFormKit.Ink;
            TextRenderer.DrawText(g, Text, Font,
                new Rectangle(groupRight - textWidth, 0, textWidth, Height), ink, flags);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (icon != null)
                    icon.Dispose();
                if (iconChecked != null)
                    iconChecked.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
