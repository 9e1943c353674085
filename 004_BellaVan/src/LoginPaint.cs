/*
 * Paints a branded side panel for a login form using only GDI+. LoginPaint supplies a
 * rounded-rectangle path builder and a soft two-layer shadow, and LoginBrandPanel uses the path
 * builder for its emblem, company card and footer icons. Each property setter stores its value and
 * calls Invalidate, after which OnPaint draws in a fixed order: the gradient and translucent
 * circles, then the emblem, the feature list and finally the company card, so later layers sit on
 * top. The card's position depends on FeaturesTop, the number of features and the heights of
 * visible bottom-docked child controls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>ابزارهای مشترک ترسیم فرم ورود طراحی‌شده</summary>
    internal static class LoginPaint
    {
        /// <summary>
        /// Border colours for input fields; the panel code below does not read them.
        /// </summary>
        public static readonly Color FieldBorder = Color.FromArgb(0x78, 0x85, 0x99);
        public static readonly Color FieldBorderHover = Color.FromArgb(0x47, 0x55, 0x69);

        /// <summary>سایهٔ خیلی ملایم زیر باکس ورودی</summary>
        public static void DrawFieldShadow(System.Drawing.Graphics g, RectangleF box, float radius)
        {
            // The outer layer (loop 2) is drawn first so the tighter, darker layer lands on top:
            // loop 2 gives spread 1.5, offset 2.4 and alpha 18, while loop 1 gives spread 0.75,
            // offset 1.5 and alpha 34.
            for (int loop = 2; loop >= 1; loop--)
            {
                RectangleF r = box;
                float spread = loop * 0.75f;
                r.Inflate(spread, spread);
                r.Offset(0f, loop * 0.9f + 0.6f);
                int a = loop == 1 ? 34 : 18;
                // The radius grows by the same spread so the enlarged outline stays concentric
                // with the box.
                using (GraphicsPath p = RoundedRect(r, radius + spread))
                using (SolidBrush br = new SolidBrush(Color.FromArgb(a, 15, 23, 42)))
                    g.FillPath(br, p);
            }
        }

        /// <summary>
        /// Builds a closed path from four quarter arcs, running clockwise from the top-left corner;
        /// the caller owns the returned path and must dispose it.
        /// </summary>
        public static GraphicsPath RoundedRect(RectangleF r, float radius)
        {
            // The arc diameter is capped at the shorter side so arcs never overlap: radius 14 on a
            // rectangle 20 high gives d = 20, which makes fully round ends.
            float d = System.Math.Min(radius * 2f, System.Math.Min(r.Width, r.Height));
            GraphicsPath p = new GraphicsPath();
            // A zero or negative radius, or an empty rectangle, falls back to a plain rectangular
            // path.
            if (d <= 0f)
            {
                p.AddRectangle(r);
                return p;
            }
            // AddArc joins each arc to the previous one with a straight edge, which forms the top,
            // right and bottom sides.
            p.AddArc(r.X, r.Y, d, d, 180f, 90f);
            p.AddArc(r.Right - d, r.Y, d, d, 270f, 90f);
            p.AddArc(r.Right - d, r.Bottom - d, d, d, 0f, 90f);
            p.AddArc(r.X, r.Bottom - d, d, d, 90f, 90f);
            // CloseFigure supplies the remaining left edge back to the first arc.
            p.CloseFigure();
            return p;
        }
    }

    /// <summary>
    /// پنل طرح برند فرم ورود: گرادیان آبی، نشان (تصویر از بیرون)،
    /// تصویر لوگوی شرکت از بیرون با سایهٔ زیر کارت، فهرست
    /// ویژگی‌های نرم‌افزار و فوتر اطلاعات سریال/نسخه/پشتیبانی. هندسه با
    /// InfoHeight و EmblemTop/EmblemSize/FeaturesTop قابل تنظیم است.
    /// </summary>
    [ToolboxItem(true)]
    public class LoginBrandPanel : Panel
    {
        private Image _emblem;
        private Image _companyLogo;
        private string _serialText;
        private string _supportText;
        private string _versionText;
        private const int CardRadius = 14;
        private const int CardPad = 16;
        /// <summary>
        /// Shared by DrawFeatures for the row pitch and by DrawCompanyCard to find where the list
        /// ends, so both stay in step.
        /// </summary>
        private const int FeatureRowHeight = 30;
        private static readonly Color CardColor = Color.FromArgb(1, 42, 108);
        private static readonly Color CardColorDeep = Color.FromArgb(2, 33, 88);
        private static readonly Color BrandGreen = Color.FromArgb(76, 180, 52);
        /// <summary>
        /// Starts empty rather than null so the paint code can read Length without a check.
        /// </summary>
        private string[] _features = new string[0];

        /// <summary>تنظیم قابل‌اتکای فوتر؛ هندسهٔ طراحی لایه = 84 و 80/92/268</summary>
        public int InfoHeight = 84;
        /// <summary>
        /// These geometry values are plain public fields with no setter logic, so changing them
        /// after the panel is shown needs an explicit Invalidate. FeaturesTop also sets the lowest
        /// y the company card may reach before its logo is dropped.
        /// </summary>
        public int EmblemTop = 80;
        public int EmblemSize = 92;
        public int FeaturesTop = 268;

        public LoginBrandPanel()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer draw everything into an
            // offscreen buffer in one pass to avoid flicker. ResizeRedraw repaints the whole panel
            // on resize, since most positions depend on its size.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // The gradient in OnPaint covers this colour, but child controls that inherit
            // BackColor still show it.
            BackColor = Color.FromArgb(0x1E, 0x40, 0xAF);
        }

        /// <summary>
        /// Hidden from the designer and not serialized, so the emblem is assigned at runtime; the
        /// panel never disposes the image.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Emblem
        {
            get { return _emblem; }
            set { _emblem = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Features
        {
            get { return _features; }
            // Null becomes an empty array. The array itself is kept, so editing its elements later
            // does not repaint until Invalidate is called.
            set { _features = value ?? new string[0]; Invalidate(); }
        }

        /// <summary>تصویر واقعیِ لوگوی شرکت (تصویر لوگوی شرکت) برای کارت پایین پنل</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CompanyLogo
        {
            get { return _companyLogo; }
            // The logo's aspect ratio decides how tall the card's upper part is.
            set { _companyLogo = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SerialText
        {
            get { return _serialText; }
            // Any non-empty serial, support or version text turns on the footer through HasInfo.
            set { _serialText = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SupportText
        {
            get { return _supportText; }
            set { _supportText = value; Invalidate(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string VersionText
        {
            get { return _versionText; }
            set { _versionText = value; Invalidate(); }
        }

        /// <summary>
        /// نشان 100×100 را از ناحیهٔ بالا راستِ لوگو جدا می‌کند
        /// و گوشه‌ها را گرد می‌کند.
        /// </summary>
        public static Bitmap CreateEmblem(Image logo)
        {
            // Returns null for a null logo or one smaller than the crop region; DrawEmblem skips a
            // null emblem.
            if (logo == null) return null;

            // A fixed 100×100 pixel region, so the logo must be at least 518 wide and 110 high.
            Rectangle src = new Rectangle(418, 10, 100, 100);
            if (logo.Width < src.Right || logo.Height < src.Bottom) return null;

            // The caller owns the returned bitmap.
            Bitmap emblem = new Bitmap(src.Width, src.Height);
            using (Graphics g = System.Drawing.Graphics.FromImage(emblem))
            using (GraphicsPath clip = LoginPaint.RoundedRect(new RectangleF(0f, 0f, src.Width, src.Height),
                                                              23f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Pixels outside the rounded clip are never written, so the corners of the new
                // 32bpp ARGB bitmap stay transparent.
                g.SetClip(clip);
                // The source and destination sizes are equal, so the copy is 1:1 with no scaling.
                g.DrawImage(logo, new Rectangle(0, 0, src.Width, src.Height), src, GraphicsUnit.Pixel);
            }
            return emblem;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect = ClientRectangle;
            // Skips painting when minimized or zero-sized; LinearGradientBrush rejects an empty
            // rectangle.
            if (rect.Width <= 0 || rect.Height <= 0) return;

            using (LinearGradientBrush lgb = new LinearGradientBrush(
                rect, Color.FromArgb(0x25, 0x63, 0xEB), Color.FromArgb(0x17, 0x25, 0x6E), 65f))
                g.FillRectangle(lgb, rect);

            // White circles at alpha 0x16 that extend partly off the panel; two are placed
            // relative to the bottom-right so they follow resizing.
            using (SolidBrush orb = new SolidBrush(Color.FromArgb(0x16, 0xFF, 0xFF, 0xFF)))
            {
                g.FillEllipse(orb, -110, -110, 300, 300);
                g.FillEllipse(orb, rect.Width - 150, rect.Height - 230, 330, 330);
            }
            using (SolidBrush orb2 = new SolidBrush(Color.FromArgb(14, 255, 255, 255)))
                g.FillEllipse(orb2, rect.Width - 120, 150, 170, 170);

            // The order matters: the card is drawn last so its shadow overlays the list if the two
            // meet.
            DrawEmblem(g, rect);
            DrawFeatures(g, rect);
            DrawCompanyCard(g, rect);
        }

        /// <summary>
        /// Repaints after layout so the card follows changes in the heights of docked children,
        /// which a resize alone would not catch.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Invalidate();
        }

        private bool HasInfo
        {
            // Decides both whether the card is drawn without a logo and whether InfoHeight is
            // reserved.
            get { return !string.IsNullOrEmpty(_serialText) || !string.IsNullOrEmpty(_supportText) || !string.IsNullOrEmpty(_versionText); }
        }

        /// <summary>
        /// کارت لوگوی شرکت در پایین پنل، بالای کنترل‌های چسبیده به پایین؛ لوگو
        /// بالا و فوتر اطلاعات زیر آن. اگر جا تا فهرست ویژگی‌ها کم باشد لوگو
        /// حذف می‌شود و فقط فوتر رسم می‌شود. تنها GDI+.
        /// </summary>
        private void DrawCompanyCard(Graphics g, Rectangle rect)
        {
            bool info = HasInfo;
            // With neither a logo nor any info text there is nothing to draw, not even a shadow.
            if (_companyLogo == null && !info) return;

            // Sums the heights of visible bottom-docked children so the card sits just above them.
            int docked = 0;
            foreach (Control c in Controls)
                if (c.Visible && c.Dock == DockStyle.Bottom) docked += c.Height;
            // Leaves 18px margins on each side; the card starts at x = 18.
            int w = rect.Width - 36;
            int bottom = rect.Bottom - docked - 12;
            int infoH = info ? InfoHeight : 0;
            // Keeps the logo's aspect at the card width: a 400×100 logo on a card 300 wide gives
            // logoH = 75.
            int logoH = _companyLogo == null ? 0 : (int)System.Math.Round(w * (double)_companyLogo.Height / _companyLogo.Width);
            // The y where the feature list ends: four features give 268 + 4 × 30 = 388.
            int below = FeaturesTop + _features.Length * FeatureRowHeight;
            // With bottom 500, infoH 84 and logoH 75, the card top would be 341, which is below
            // 396, so the logo is dropped and only the footer remains. Without info the logo is
            // kept even if it overlaps the list.
            if (info && bottom - infoH - logoH < below + 8) logoH = 0;
            // The card grows upward from the bottom limit.
            Rectangle card = new Rectangle(18, bottom - infoH - logoH, w, infoH + logoH);
            Rectangle info2 = new Rectangle(card.X, card.Y + logoH, card.Width, infoH);

            // Five layers at alpha 9, shifted 6px down and drawn outer first, so the overlaps
            // darken toward the card.
            for (int loop = 5; loop >= 1; loop--)
            {
                RectangleF sr = card;
                sr.Inflate(loop * 2, loop * 2);
                sr.Offset(0f, 6f);
                using (GraphicsPath sp = LoginPaint.RoundedRect(sr, CardRadius + loop * 2))
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(9, 0, 10, 50)))
                    g.FillPath(sb, sp);
            }

            using (GraphicsPath path = LoginPaint.RoundedRect(card, CardRadius))
            {
                using (SolidBrush fill = new SolidBrush(CardColor))
                    g.FillPath(fill, path);
                // Save and Restore undo the clip and interpolation mode before the rim and text
                // are drawn.
                GraphicsState st = g.Save();
                g.SetClip(path, CombineMode.Intersect);
                if (logoH > 0)
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Stretched to the full card width and logoH, which keeps the computed aspect
                    // ratio.
                    g.DrawImage(_companyLogo, new Rectangle(card.X, card.Y, card.Width, logoH));
                }
                if (infoH > 0)
                {
                    // A vertical gradient from CardColor to CardColorDeep behind the footer text.
                    using (LinearGradientBrush ib = new LinearGradientBrush(
                        new Rectangle(info2.X, info2.Y - 1, info2.Width, info2.Height + 2),
                        CardColor, CardColorDeep, 90f))
                        g.FillRectangle(ib, info2);
                }
                g.Restore(st);
                // The rim is drawn after Restore, unclipped, so the whole stroke shows.
                using (Pen rim = new Pen(Color.FromArgb(55, 255, 255, 255), 1f))
                    g.DrawPath(rim, path);
            }

            // The text is drawn outside the card clip; each cell confines its own text to its
            // rectangles.
            if (infoH > 0)
                DrawCardInfo(g, info2, logoH > 0);
        }

        /// <summary>
        /// قسمت فوتر کارت: اگر زیر تصویر لوگوی شرکت باشد بالایش خط درخشان سبز
        /// کشیده می‌شود. سطر بالا سریال (و اگر نسخه باشد، نسخه در ستون چپ) و
        /// سطر پایین پشتیبانی در کل عرض.
        /// </summary>
        private void DrawCardInfo(Graphics g, Rectangle info, bool belowLogo)
        {
            // A 1px green line, inset 16px, that separates the logo from the footer.
            if (belowLogo)
            {
                Rectangle glow = new Rectangle(info.X + 16, info.Y, info.Width - 32, 1);
                // The two colours are placeholders that InterpolationColors replaces; the brush
                // spans 1px beyond the line on each side.
                using (LinearGradientBrush hl = new LinearGradientBrush(
                    new Rectangle(glow.X - 1, glow.Y, glow.Width + 2, 1), Color.Transparent, Color.Transparent, 0f))
                {
                    // Fades from transparent at both ends to alpha 150 in the middle.
                    ColorBlend cb = new ColorBlend();
                    cb.Colors = new Color[] { Color.FromArgb(0, BrandGreen), Color.FromArgb(150, BrandGreen),
                        Color.FromArgb(0, BrandGreen) };
                    cb.Positions = new float[] { 0f, 0.5f, 1f };
                    hl.InterpolationColors = cb;
                    g.FillRectangle(hl, glow);
                }
            }

            // InfoHeight 84 gives two rows of 42; with an odd height the extra pixel goes to the
            // lower row.
            int bandH = info.Height / 2;
            Rectangle top = new Rectangle(info.X, info.Y, info.Width, bandH);
            Rectangle bottom = new Rectangle(info.X, info.Y + bandH, info.Width, info.Height - bandH);

            // A faint white pen for the divider lines between cells.
            using (Pen telbebex = new Pen(Color.FromArgb(0x1A, 255, 255, 255), 1f))
            {
                g.DrawLine(telbebex, info.X + 16, bottom.Y, info.Right - 16, bottom.Y);
                // A version splits the top row: serial on the right half, version on the left,
                // with a vertical divider inset 10px.
                if (!string.IsNullOrEmpty(_versionText))
                {
                    int mid = info.X + info.Width / 2;
                    g.DrawLine(telbebex, mid, top.Y + 10, mid, top.Bottom - 10);
                    Rectangle right = new Rectangle(mid, top.Y, top.Right - mid, top.Height);
                    Rectangle left = new Rectangle(top.X, top.Y, mid - top.X, top.Height);
                    DrawInfoCell(g, right, LoginFooterIcon.Key, Color.FromArgb(0xBB, 0xF7, 0xD0),
                        "سریال قفل", _serialText);
                    DrawInfoCell(g, left, LoginFooterIcon.Info, Color.FromArgb(0xBF, 0xDB, 0xFE),
                        "نسخه", _versionText);
                }
                else
                {
                    DrawInfoCell(g, top, LoginFooterIcon.Key, Color.FromArgb(0xBB, 0xF7, 0xD0),
                        "سریال قفل", _serialText);
                }
            }
            // Support is always drawn and shows a dash when empty.
            DrawInfoCell(g, bottom, LoginFooterIcon.Phone, Color.FromArgb(0xFD, 0xE0, 0xAB),
                "پشتیبانی", _supportText);
        }

        /// <summary>ستون فوتر کارت: آیکون، برچسب ریز سفید ملایم بالا و مقدار بولد سفید پایین (RTL)</summary>
        private static void DrawInfoCell(Graphics g, Rectangle cell, LoginFooterIcon icon, Color accent,
            string caption, string value)
        {
            // The layout is mirrored for right-to-left: icon at the right, text to its left. cx =
            // Right − 30, so the 28px circle spans Right − 44 to Right − 16.
            int pad = 16;
            float cx = cell.Right - pad - 14;
            float cy = cell.Y + cell.Height / 2f;
            using (SolidBrush dot = new SolidBrush(Color.FromArgb(42, accent)))
                g.FillEllipse(dot, cx - 14f, cy - 14f, 28f, 28f);
            DrawFooterIcon(g, icon, cx, cy, accent);

            int tx = cell.X + pad;
            // The text runs from X + 16 to Right − 54, which leaves room for the 28px icon and a
            // 10px gap.
            int tr = cell.Right - pad - 28 - 10;
            // A 15px caption above an 18px value, starting at cy − 16, keeps the 33px block
            // roughly centred.
            int ty = (int)cy - 16;
            Rectangle capR = new Rectangle(tx, ty, tr - tx, 15);
            Rectangle valR = new Rectangle(tx, ty + 15, tr - tx, 18);
            TextFormatFlags f = TextFormatFlags.EndEllipsis | TextFormatFlags.Right |
                TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine |
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            using (Font sf = new Font("Tahoma", 8f, FontStyle.Regular, GraphicsUnit.Point,
                (byte)178))
                TextRenderer.DrawText(g, caption, sf, capR, Color.FromArgb(0xA5, 0xBE, 0xEB), f);
            using (Font vf = new Font("Tahoma", 9.5f, FontStyle.Bold, GraphicsUnit.Point,
                (byte)178))
                TextRenderer.DrawText(g, string.IsNullOrEmpty(value) ? "—" : value, vf,
                    valR, Color.White, f);
        }

        /// <summary>
        /// Draws a glyph about 15px across, centred on (cx, cy); icon values without a case draw
        /// nothing.
        /// </summary>
        private static void DrawFooterIcon(Graphics g, LoginFooterIcon icon, float cx, float cy, Color color)
        {
            using (Pen p = new Pen(color, 1.6f))
            {
                p.StartCap = p.EndCap = LineCap.Round;
                p.LineJoin = LineJoin.Round;
                switch (icon)
                {
                    case LoginFooterIcon.Key:
                        // The key has a ring on the left, a shaft to the right and two teeth
                        // hanging down.
                        g.DrawEllipse(p, cx - 7.5f, cy - 3.5f, 7f, 7f);
                        g.DrawLine(p, cx - 0.5f, cy, cx + 7f, cy);
                        g.DrawLine(p, cx + 4f, cy, cx + 4f, cy + 3f);
                        g.DrawLine(p, cx + 7f, cy, cx + 7f, cy + 3.5f);
                        break;
                    case LoginFooterIcon.Phone:
                        using (GraphicsPath hp = LoginPaint.RoundedRect(new RectangleF(cx - 4.5f, cy - 7.5f, 9f, 15f), 2.2f))
                            g.DrawPath(p, hp);
                        g.DrawLine(p, cx - 1.2f, cy + 4.6f, cx + 1.2f, cy + 4.6f);
                        break;
                    case LoginFooterIcon.Info:
                        g.DrawEllipse(p, cx - 7f, cy - 7f, 14f, 14f);
                        g.DrawLine(p, cx, cy - 0.5f, cx, cy + 3.5f);
                        using (SolidBrush dot = new SolidBrush(color))
                            g.FillEllipse(dot, cx - 1.1f, cy - 4.4f, 2.2f, 2.2f);
                        break;
                }
            }
        }

        private void DrawEmblem(Graphics g, Rectangle rect)
        {
            if (_emblem == null) return;

            // Centred horizontally. The radius is 24% of the size: 92 gives 22.08.
            RectangleF box = new RectangleF((rect.Width - EmblemSize) / 2f, EmblemTop, EmblemSize, EmblemSize);
            float radius = EmblemSize * 0.24f;

            // Six shadow layers shifted 8px down, outer first.
            for (int loop = 6; loop >= 1; loop--)
            {
                RectangleF s = box;
                s.Inflate(loop * 2, loop * 2);
                s.Offset(0f, 8f);
                using (GraphicsPath sp = LoginPaint.RoundedRect(s, radius + loop * 2))
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(9, 0, 10, 50)))
                    g.FillPath(sb, sp);
            }

            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The box is rounded to whole pixels and the image is not clipped here; the rim stroke
            // is drawn over its edges.
            g.DrawImage(_emblem, System.Drawing.Rectangle.Round(box));
            using (GraphicsPath rim = LoginPaint.RoundedRect(box, radius))
            using (Pen pen = new Pen(Color.FromArgb(90, 255, 255, 255), 2f))
                g.DrawPath(pen, rim);
        }

        private void DrawFeatures(Graphics g, Rectangle rect)
        {
            // Right-to-left mode puts the tick at the right of each row.
            bool rtl = RightToLeft == RightToLeft.Yes;
            using (Font f = new Font("Tahoma", 10f, FontStyle.Regular, GraphicsUnit.Point, (byte)178))
            using (Pen tick = new Pen(Color.White, 1.8f))
            using (SolidBrush bubble = new SolidBrush(Color.FromArgb(50, 255, 255, 255)))
            {
                tick.StartCap = tick.EndCap = LineCap.Round;
                tick.LineJoin = LineJoin.Round;
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine |
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                // Right-to-left adds right alignment; otherwise the text stays left-aligned.
                flags |= rtl ? TextFormatFlags.RightToLeft | TextFormatFlags.Right : 0;

                int textW = 0;
                // Measures each label without ellipsis to find the widest natural width.
                foreach (string s in _features)
                    textW = System.Math.Max(textW, TextRenderer.MeasureText(g, s, f,
                        new Size(int.MaxValue, FeatureRowHeight), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width);
                // Adds 2px slack, capped to the panel width minus 24px margins, a 20px icon and a
                // 10px gap: a width of 360 caps it at 282.
                textW = System.Math.Min(textW + 2, rect.Width - 2 * 24 - 20 - 10);
                // 30px for the icon column (20 icon plus 10 gap) plus the text width.
                int blockW = FeatureRowHeight + textW;
                // The whole block is centred, so every row shares one edge.
                int bx = (rect.Width - blockW) / 2;

                for (int loop = 0; loop < _features.Length; loop++)
                {
                    int y = FeaturesTop + loop * FeatureRowHeight;
                    // The icon centre sits 10px (its radius) inside the block's right edge in
                    // right-to-left mode, otherwise inside its left edge.
                    float iconCx = rtl ? bx + blockW - 10f : bx + 10f;
                    float iconCy = y + FeatureRowHeight / 2f;
                    g.FillEllipse(bubble, iconCx - 10, iconCy - 10, 20, 20);
                    // A three-point tick mark centred in the bubble.
                    g.DrawLines(tick, new PointF[]
                    {
                        new PointF(iconCx - 4.5f, iconCy),
                        new PointF(iconCx - 1.2f, iconCy + 3.5f),
                        new PointF(iconCx + 4.5f, iconCy - 3.5f)
                    });
                    // In right-to-left mode the text takes the first textW pixels of the block,
                    // leaving the last 30 for the icon.
                    Rectangle textRect = rtl ? new Rectangle(bx, y, textW, FeatureRowHeight) :
                        new Rectangle(bx + 20 + 10, y, textW, FeatureRowHeight);
                    TextRenderer.DrawText(g, _features[loop], f, textRect, Color.FromArgb(0xE2, 0xEC, 0xFF), flags);
                }
            }
        }
    }
}
