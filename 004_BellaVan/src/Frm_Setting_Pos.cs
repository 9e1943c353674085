/*
 * Two owner-drawn WinForms controls for a settings page. SettingsTabStrip draws the pages of a
 * TabControl, passed in through Bind, as a strip of tiles in two rows, placed right to left. It
 * tracks which tile is under the mouse, and a left click selects that page. Painting and hit
 * testing both call Tiles(), so the drawn tiles and the clickable areas always match.
 * SettingsSearchField moves a given TextBox inside itself. It paints the rounded frame, shadow or
 * focus glow, the search glyph and the clear button, and it handles the mouse on the area around
 * the box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// سربرگ تب‌های صفحه تنظیمات به صورت کاشی‌های دوردیفه با آیکون و متن.
    /// </summary>
    internal sealed class SettingsTabStrip : Control
    {
        private static readonly Color LineColor = Color.FromArgb(226, 232, 240);
        private static readonly Color TextColor = Color.FromArgb(71, 85, 105);
        private static readonly Color IconColor = Color.FromArgb(100, 116, 139);
        private static readonly Color HotBack = Color.FromArgb(241, 245, 249);
        private static readonly Color SelectedBack = Color.FromArgb(239, 246, 255);

        /// <summary>
        /// Stays null until Bind is called, and Tiles() returns nothing until then.
        /// </summary>
        private TabControl tabs;
        /// <summary>
        /// Index of the tile under the mouse, in TabPages order, or -1 when there is none.
        /// </summary>
        private int hot = -1;
        /// <summary>
        /// Bold version of Font, created on first use by BoldFont and released when Font changes or
        /// the control is disposed.
        /// </summary>
        private Font boldFont;

        /// <summary>آیکون هر تب.</summary>
        public Func<TabPage, string> GlyphFor;

        public SettingsTabStrip()
        {
            // The control paints itself completely, with double buffering, and repaints on resize
            // because tile sizes depend on Width and Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
            Height = 118; // ارتفاع تنظیم‌شده در طراحی
            BackColor = Color.White;
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178); // دقیقاً فونت طراحی
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Drops the cached bold font so that BoldFont rebuilds it from the new Font the next
            // time it is read.
            if (boldFont != null) boldFont.Dispose();
            boldFont = null;
        }

        private Font BoldFont
        {
            get
            {
                if (boldFont == null)
                    boldFont = new Font(Font, FontStyle.Bold);
                return boldFont;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && boldFont != null) boldFont.Dispose();
            base.Dispose(disposing);
        }

        public void Bind(TabControl tc)
        {
            tabs = tc;
            // These handlers only repaint, because tile positions are recomputed from TabPages on
            // every paint.
            tc.SelectedIndexChanged += delegate { Invalidate(); };
            tc.ControlAdded += delegate { Invalidate(); };
            tc.ControlRemoved += delegate { Invalidate(); };
        }

        // دو ردیف؛ ستون‌ها از راست به چپ چیده می‌شوند.
        private List<KeyValuePair<TabPage, Rectangle>> Tiles()
        {
            var list = new List<KeyValuePair<TabPage, Rectangle>>();
            if (tabs == null || tabs.TabPages.Count == 0) return list;
            int rows = 2;
            // Ceiling division gives the column count; for example, 7 pages give (7+1)/2 = 4
            // columns, and the second row holds 3 tiles.
            int cols = (tabs.TabPages.Count + rows - 1) / rows;
            // Tile width takes 12 px margins on each side and 4 px gaps between columns, and is
            // never less than 40. With Width 600 and 4 columns, w = (600-24-12)/4 = 141.
            int w = Math.Max(40, (Width - 24 - 4 * (cols - 1)) / cols);
            // Height 118 gives h = (118-17)/2 = 50 for each of the two rows.
            int h = (Height - 13 - 4) / 2;
            int i = 0;
            foreach (TabPage tp in tabs.TabPages)
            {
                // Tiles fill the first row, then the second. Column 0 sits at the right edge: with
                // the numbers above it starts at x = 600-12-141 = 447, and index 5 (row 1, column
                // 1) lands at x = 302, y = 60.
                int r = i / cols, c = i % cols;
                list.Add(new KeyValuePair<TabPage, Rectangle>(tp,
                    new Rectangle(Width - 12 - (c + 1) * w - c * 4, 6 + r * (h + 4), w, h)));
                i++;
            }
            return list;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColor);
            using (Pen p = new Pen(LineColor))
                g.DrawLine(p, 0, Height - 1, Width, Height - 1);

            int idx = 0;
            foreach (KeyValuePair<TabPage, Rectangle> kv in Tiles())
            {
                Rectangle r = kv.Value;
                bool selected = object.ReferenceEquals(tabs.SelectedTab, kv.Key);
                // A selected tile never shows hover, so the selected background always wins over
                // the hover background.
                bool isHot = !selected && idx == hot;
                idx++;

                if (selected || isHot)
                    using (GraphicsPath path = PageUi.Round(r, 10))
                    using (SolidBrush b = new SolidBrush(selected ? SelectedBack : HotBack))
                        g.FillPath(b, path);
                if (selected)
                    using (GraphicsPath bar = PageUi.Round(new Rectangle(r.X + r.Width / 4, r.Bottom - 3, r.Width / 2, 3), 1))
                    using (SolidBrush b = new SolidBrush(PageUi.Blue))
                        g.FillPath(b, bar);

                Color fore = selected ? PageUi.BlueHot : (isHot ? PageUi.Ink : TextColor);
                Color iconC = selected ? PageUi.Blue : (isHot ? PageUi.Ink : IconColor);
                string glyph = GlyphFor != null ? GlyphFor(kv.Key) : null;
                // The glyph is drawn only when both the icon font and a non-empty glyph are
                // available. Otherwise the label uses the whole tile height.
                bool placed = PageUi.HasIconFont && !string.IsNullOrEmpty(glyph);
                Rectangle textR = placed
                    ? new Rectangle(r.X + 4, r.Y + 28, r.Width - 8, 20)
                    : new Rectangle(r.X + 4, r.Y, r.Width - 8, r.Height);
                if (placed)
                    PageUi.DrawGlyph(g, glyph, iconC, new Rectangle(r.X, r.Y + 5, r.Width, 22), 18F);
                // The selected tab gets bold text only if the bold label fits the text rectangle;
                // otherwise the regular font is used.
                Font f = selected && TextRenderer.MeasureText(kv.Key.Text, BoldFont).Width <= textR.Width
                    ? BoldFont : Font;
                TextRenderer.DrawText(g, kv.Key.Text, f, textR, fore,
                    TextFormatFlags.SingleLine | TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.RightToLeft);
            }
        }

        /// <summary>
        /// Returns the position in TabPages order, which matches TabControl.SelectedIndex, so
        /// OnMouseDown can assign it directly.
        /// </summary>
        private int HitTest(Point p)
        {
            int idx = 0;
            foreach (KeyValuePair<TabPage, Rectangle> kv in Tiles())
            {
                if (kv.Value.Contains(p)) return idx;
                idx++;
            }
            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int h = HitTest(e.Location);
            // Repaints and changes the cursor only when the mouse moves to a different tile, not
            // on every mouse move.
            if (h != hot)
            {
                hot = h;
                Cursor = h >= 0 ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hot != -1) { hot = -1; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int h = HitTest(e.Location);
            if (e.Button == MouseButtons.Left && h >= 0 && tabs != null)
                tabs.SelectedIndex = h;
        }
    }

    /// <summary>جعبه جستجو با آیکون ذره‌بین، علامت بستن و سایه نرم.
    /// جعبه ورودی (TextBox) داخل این کنترل قرار می‌گیرد و این کنترل
    /// کادر، آیکون‌ها و تعامل موس را به عهده می‌گیرد.</summary>
    internal sealed class SettingsSearchField : Control
    {
        private const int IconSize = 34;
        private const int EM_SETCUEBANNER = 0x1501;
        private static readonly Color Back = Color.FromArgb(248, 250, 252);
        /// <summary>
        /// Border colours come from LoginPaint, so this field uses the same borders as the login
        /// fields.
        /// </summary>
        private static readonly Color Border = LoginPaint.FieldBorder;
        private static readonly Color HotBorder = LoginPaint.FieldBorderHover;
        private static readonly Color Muted = Color.FromArgb(100, 116, 139);

        private readonly TextBox box;
        private readonly string hint;
        /// <summary>
        /// True while the mouse is over the control or over its inner TextBox.
        /// </summary>
        private bool hot;
        /// <summary>
        /// True while the mouse is over the clear button; it is only set when there is text.
        /// </summary>
        private bool clearHot;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        public SettingsSearchField(TextBox textBox, string hintText)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor
                     | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
            RightToLeft = RightToLeft.Yes;
            Height = 36;
            Cursor = Cursors.IBeam;
            hint = hintText;
            box = textBox;
            box.BorderStyle = BorderStyle.None;
            box.BackColor = Back;
            box.RightToLeft = RightToLeft.Yes;
            // Takes the TextBox away from its current parent, so the caller can place it in the
            // designer and then wrap it with this control.
            if (box.Parent != null) box.Parent.Controls.Remove(box);
            Controls.Add(box);
            // EM_SETCUEBANNER needs a window handle, so the hint is applied when the handle is
            // created, and right away if it already exists.
            box.HandleCreated += delegate { ApplyHint(); };
            if (box.IsHandleCreated) ApplyHint();
            box.Enter += delegate { box.BackColor = Color.White; Invalidate(); };
            box.Leave += delegate { box.BackColor = Back; Invalidate(); };
            box.TextChanged += delegate { Invalidate(); };
            box.MouseEnter += delegate { SetHot(true); };
            // When the mouse leaves the inner box but is still over the surrounding frame, the
            // hover state stays on.
            box.MouseLeave += delegate { SetHot(ClientRectangle.Contains(PointToClient(Control.MousePosition))); };
        }

        private void ApplyHint()
        {
            // A wParam of 1 asks Windows to keep showing the cue text while the box has focus.
            try { SendMessage(box.Handle, EM_SETCUEBANNER, (IntPtr)1, hint); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
        }

        private void SetHot(bool value)
        {
            if (hot != value) { hot = value; Invalidate(); }
        }

        private Rectangle ClearBounds
        {
            // A 28x28 square, 4 px from the left edge and centred vertically; with Height 36 it
            // starts at y = 4.
            get { return new Rectangle(4, (Height - 28) / 2, 28, 28); }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Layout can run from the base constructor, or when Height is set, before the box
            // field is assigned.
            if (box == null) return;
            // متن بین علامت بستن و نماد جستجو؛ عمودی وسط
            int boxH = box.PreferredHeight;
            int leftPad = 36;
            // The box starts at x = 36, just right of the clear button, which ends at 32. Its
            // width leaves room for the search icon: with Width 300 the box spans 36 to 264, where
            // the icon starts.
            box.SetBounds(leftPad, (Height - boxH) / 2 + 1, Math.Max(20, Width - IconSize * 2 - 4), boxH);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Filling with the parent's colour makes the area outside the rounded corners look
            // transparent.
            if (Parent != null) g.Clear(Parent.BackColor);
            bool focused = box.Focused;
            // The rectangle is inset from the right and bottom so the glow or shadow drawn around
            // it still fits inside the control.
            Rectangle area = new Rectangle(1, 1, Width - 3, Height - 4);
            if (focused)
                using (GraphicsPath glow = PageUi.Round(Rectangle.Inflate(area, 1, 1), 11))
                using (Pen p = new Pen(Color.FromArgb(90, PageUi.Blue), 3f))
                    g.DrawPath(p, glow);
            else
                LoginPaint.DrawFieldShadow(g, (RectangleF)area, 10f);
            using (GraphicsPath fill = PageUi.Round(area, 10))
            {
                using (SolidBrush b = new SolidBrush(focused ? Color.White : Back))
                    g.FillPath(b, fill);
                // Border priority is focus first, then hover, then the normal colour; the focused
                // border is also slightly thicker.
                using (Pen pen = new Pen(focused ? PageUi.Blue : (hot ? HotBorder : Border), focused ? 1.5f : 1.25f))
                    g.DrawPath(pen, fill);
            }
            Rectangle iconR = new Rectangle(Width - IconSize - 2, 0, IconSize, Height);
            if (PageUi.HasIconFont)
                PageUi.DrawGlyph(g, "\uE721", focused ? PageUi.Blue : Muted, iconR, 15F);
            // The clear button is drawn, and can be hit, only while the box holds text.
            if (box.TextLength > 0)
            {
                Rectangle cl = ClearBounds;
                if (clearHot)
                    using (GraphicsPath cp = PageUi.Round(cl, 8))
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(226, 232, 240)))
                        g.FillPath(b, cp);
                if (PageUi.HasIconFont)
                    PageUi.DrawGlyph(g, "\uE711", clearHot ? PageUi.Ink : Muted, cl, 11F);
                else
                    TextRenderer.DrawText(g, "×", Font, cl, Muted,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHot(true);
            bool onClear = box.TextLength > 0 && ClearBounds.Contains(e.Location);
            Cursor = onClear ? Cursors.Hand : Cursors.IBeam;
            // Repaints only when the mouse enters or leaves the clear button.
            if (onClear != clearHot) { clearHot = onClear; Invalidate(); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            clearHot = false;
            SetHot(false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            if (box.TextLength > 0 && ClearBounds.Contains(e.Location))
                box.Clear();
            // A left click anywhere on the frame moves focus to the box, and this also happens
            // after clearing.
            box.Focus();
        }
    }
}
