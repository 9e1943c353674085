using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Two-row document header for the right-to-left document forms.
    /// 
    /// <para>
    /// Row 1 (88px) - a tinted tile in the middle carrying the document name,
    /// its subtitle and glyph, the document's detail fields stacked at the
    /// left, and the actions at the right.
    /// </para>
    /// <para>
    /// Row 2 (56px) holds the fields added with <see cref="AddField"/> and an
    /// optional trailing control. A header without such fields has no second
    /// row.
    /// </para>
    /// </summary>
    internal sealed class DocHeader : System.Windows.Forms.Panel
    {
        private static readonly Color Hairline = Color.FromArgb(0xE2, 0xE8, 0xF0);
        private static readonly Color CaptionInk = Color.FromArgb(0x4B, 0x55, 0x63);
        private static readonly Color Ink = Color.FromArgb(0x11, 0x18, 0x27);
        private static readonly Color Muted = Color.FromArgb(0x64, 0x74, 0x8B);
        // The band the second row runs in.
        private static readonly Color Row2Back = Color.FromArgb(0xF8, 0xFA, 0xFC);
        private Control trailing;
        private int trailingWidth;
        private string title;
        private string subtitle;
        private string glyph;
        private Color accent;
        private Color soft;
        private Image icon;
        private Rectangle tile;
        private bool busy;
        private int nextTab;
        private readonly List<Seg> docRows = new List<Seg>();
        private readonly List<Seg> row2 = new List<Seg>();
        private readonly List<Button> tools = new List<Button>();
        private readonly Dictionary<Button, string> toolText = new Dictionary<Button, string>();
        private readonly ToolTip tips = new ToolTip();

        // The tile's width before the layout widens it: at least TileMinW,
        // otherwise what the title and icon need.
        private int tileBaseW = TileMinW;

        private const int TileMinW = 168;
        private const int Pad = 16;
        private const int TileTop = 12;
        private const int TileH = 64;
        private const int RowH = 30;
        private const int RowGap = 4;
        private const int SideGap = 18;
        private const int Gap = 14;
        private const int FieldH = 36;
        private const int Row2Pad = 10;
        private const int DocFieldW = 124;

        /// <summary>Row 1's own height. Row 2, when present, adds 56.</summary>
        private const int Row1Height = 88;

        public DocHeader(string titleText, string subtitleText, string glyphText, Color accentColor)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                   | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Dock = DockStyle.Top;
            Height = Row1Height;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
            Name = "pnlDocHeader";

            title = titleText;
            subtitle = subtitleText;
            glyph = glyphText;
            accent = accentColor;
            soft = Blend(accentColor, Color.White, 0.14f);
            icon = ButtonStyler.RenderIcon(glyphText, accentColor, RowH);
            // Must run after the icon is rendered, because the measured width adds 56 only when an
            // icon exists.
            MeasureTile();
            Resize += delegate { DoLayout(); };
        }

        /// <summary>The document's own name, drawn on the tile.</summary>
        public string Title
        {
            get { return title; }
            // Re-measures because the tile's base width depends on the title.
            set { title = value; MeasureTile(); DoLayout(); Invalidate(); }
        }
        public string Subtitle { get { return subtitle; } set { subtitle = value; Invalidate(); } }
        /// <summary>The tile's own glyph.</summary>
        public string Glyph { get { return glyph; } }
        /// <summary>Repaints the tile's colours and icon from a new colour.</summary>
        public Color Accent
        {
            get { return accent; }
            set
            {
                accent = value;
                soft = Blend(value, Color.White, 0.14f);
                icon = ButtonStyler.RenderIcon(glyph, value, RowH);
                Invalidate();
            }
        }
        private static Color Blend(Color a, Color b, float t)
        {
            // t is the weight of a, not b: each channel moves (1 - t) of the way toward b. With t
            // = 0.14, a red channel of 37 blended toward white becomes 37 + 218 * 0.86 = 224.48,
            // which truncates to 224.
            return Color.FromArgb((int)(a.R + (b.R - a.R) * (1f - t)),
                                  (int)(a.G + (b.G - a.G) * (1f - t)),
                                  (int)(a.B + (b.B - a.B) * (1f - t)));
        }
        private void MeasureTile()
        {
            // Same font as the painted title, so the measured width matches what is drawn.
            using (Font f = new Font("Tahoma", 12.5f, FontStyle.Bold, GraphicsUnit.Point, (byte)178))
                tileBaseW = Math.Max(TileMinW,
                    TextRenderer.MeasureText(title ?? "", f).Width + (icon == null ? 0 : 56) + 40);
        }

        // ------------------------------------------------------------ construction

        private static Label NewCaption(string text)
        {
            return new Label
            {
                AutoSize = false, Text = text, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)178),
                ForeColor = CaptionInk, BackColor = Color.Transparent,
                AutoEllipsis = true
            };
        }

        /// <summary>Moves an input into the header and gives it the next tab index.</summary>
        private void Adopt(Control c, int width, int height)
        {
            c.Dock = DockStyle.None;
            c.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            FieldStyler.Move(c, this, new Rectangle(0, 0, width, height));
            FieldStyler.FitFrameHeight(c, height);
            // Detail fields and row-2 fields share one counter, so tab order follows the order in
            // which they were added.
            c.TabIndex = nextTab++;
            c.BringToFront();
            // A decorated input keeps its back colours in step with its
            // enabled state.
            if (FieldStyler.IsDecorated(c))
            {
                SyncBack(c);
                c.EnabledChanged += delegate { SyncBack(c); };
            }
        }

        private static void SyncBack(Control c)
        {
            Color fill = c.Enabled ? Color.White : Color.FromArgb(0xF3, 0xF4, 0xF6);
            c.BackColor = fill;
            // Controls exposing writable Color properties with these names get the same fill, so
            // those colours also follow the enabled state. Other controls are left alone.
            foreach (string name in new[] { "Back_Color_On_Focuse", "Back_Color_On_Lost_Focuse" })
            {
                PropertyInfo pi = c.GetType().GetProperty(name);
                if (pi != null && pi.CanWrite && pi.PropertyType == typeof(Color))
                    pi.SetValue(c, fill, null);
            }
        }

        /// <summary>A row-1 detail field with its caption, stacked in the
        /// header's left column in the order added.</summary>
        public void AddDocField(string caption, Control input) { AddDocField(caption, input, DocFieldW); }
        public void AddDocField(string caption, Control input, int width)
        {
            Seg s = new Seg { Caption = NewCaption(caption), Input = input, Width = width };
            Controls.Add(s.Caption);
            Adopt(input, width, RowH);
            docRows.Add(s);
            DoLayout();
        }

        /// <summary>A header action - a glyph in the action colour and its
        /// text in the ink colour.</summary>
        public void AddTool(Button b, string glyphText)
        {
            string label = (b.Text ?? "").Replace("\r", " ").Replace("\n", " ").Trim();
            b.Parent = this;
            b.Dock = DockStyle.None;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 1;
            b.FlatAppearance.BorderColor = Hairline;
            b.FlatAppearance.MouseOverBackColor = Color.FromArgb(0xEF, 0xF6, 0xFF);
            b.BackColor = Color.White;
            b.ForeColor = Ink;
            b.UseVisualStyleBackColor = false;
            b.BackgroundImage = null;
            b.Image = ButtonStyler.RenderIcon(glyphText, Color.FromArgb(0x25, 0x63, 0xEB), 16);
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextImageRelation = TextImageRelation.ImageBeforeText;
            b.TextAlign = ContentAlignment.MiddleCenter;
            b.RightToLeft = RightToLeft.Yes;
            b.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            b.Cursor = Cursors.Hand;
            // Actions are skipped by Tab and take no tab index.
            b.TabStop = false;
            b.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ButtonStyler.StyleOutline(b);

            // The caption, flattened to one line, is kept so the layout can
            // hide and restore it.
            b.Text = label;
            toolText[b] = label;
            tips.SetToolTip(b, label);
            tools.Add(b);

            DoLayout();
        }
        /// <summary>A field on the second row, laid out right to left.</summary>
        public void AddField(string caption, Control input, int width = 0)
        {
            Seg s = new Seg { Input = input, Width = width };
            if (!string.IsNullOrEmpty(caption))
            {
                s.Caption = NewCaption(caption);
                Controls.Add(s.Caption);
            }
            // An auto-width field (width 0) is adopted at 200 and sized by the layout.
            Adopt(input, width > 0 ? width : 200, FieldH);
            row2.Add(s);
            UpdateHeight();
            DoLayout();
        }

        /// <summary>A control placed after the second row's fields.</summary>
        public void SetTrailing(Control c, int width)
        {
            trailing = c;
            trailingWidth = width;
            c.Dock = DockStyle.None;
            c.Parent = this;
            UpdateHeight();
            DoLayout();
        }

        /// <summary>Row 1 alone, or row 1 plus the 56px second row when it
        /// has fields.</summary>
        private void UpdateHeight()
        {
            // Changing Height raises Resize, which lays the header out again.
            int h = Row1Height + (row2.Count > 0 ? 56 : 0);
            if (Height != h) Height = h;
        }


        private int TrailingWidth()
        {
            if (trailing == null) return 0;
            // A width of 0 or less asks the control itself. An int PreferredWidth property, such
            // as DocChip's, is used when present; otherwise the width is 140.
            if (trailingWidth > 0) return trailingWidth;
            PropertyInfo pi = trailing.GetType().GetProperty("PreferredWidth");
            if (pi != null && pi.PropertyType == typeof(int))
                return (int)pi.GetValue(trailing, null);
            return 140;
        }

        /// <summary>The width of an action showing its full text, measured
        /// from the kept caption rather than the button's current text.
        /// </summary>
        private int FullToolWidth(Button b)
        {
            // The kept caption is measured because compact mode blanks Text. A 60px caption gives
            // 112.
            return TextRenderer.MeasureText(toolText[b], b.Font).Width + 52;
        }


        // ------------------------------------------------------------ tab order

        /// <summary>
        /// Gives this header tab index 0 in its container, and each
        /// container up to the form tab index 0 in its own, renumbering the
        /// siblings after it in their existing order.
        /// </summary>
        public void MakeFirstInTabOrder()
        {
            Control c = this;
            while (c.Parent != null)
            {
                Control container = c.Parent;
                List<KeyValuePair<int, Control>> others = new List<KeyValuePair<int, Control>>();
                for (int i = 0; i < container.Controls.Count; i++)
                    if (!ReferenceEquals(container.Controls[i], c))
                        others.Add(new KeyValuePair<int, Control>(i, container.Controls[i]));

                // List.Sort is not stable, so the position in the container
                // breaks ties.
                others.Sort(delegate (KeyValuePair<int, Control> a, KeyValuePair<int, Control> b)
                {
                    int t = a.Value.TabIndex.CompareTo(b.Value.TabIndex);
                    return t != 0 ? t : a.Key.CompareTo(b.Key);
                });
                // Siblings are renumbered from 1 in their previous order, so none of them shares
                // index 0 with this branch.
                c.TabIndex = 0;
                int n = 1;
                foreach (KeyValuePair<int, Control> kv in others)
                    kv.Value.TabIndex = n++;
                // The walk stops at the first Form, or at the topmost parent when no Form is
                // above.
                if (container is Form) break;
                c = container;
            }
        }

        /// <summary>
        /// Focuses the first control in <paramref name="order"/> that can take
        /// focus and is not a read-only text box, selecting its text.
        /// </summary>
        internal static bool FocusFirst(System.Windows.Forms.ContainerControl form,
                                        params System.Windows.Forms.Control[] order)
        {
            // Returns false when order is empty or every entry is null, unable to take focus, or a
            // read-only text box.
            foreach (System.Windows.Forms.Control c in order)
            {
                if (c == null || !c.CanFocus) continue;
                System.Windows.Forms.TextBoxBase tb = c as System.Windows.Forms.TextBoxBase;
                if (tb != null && tb.ReadOnly) continue;
                form.ActiveControl = c;
                c.Focus();
                if (tb != null) tb.SelectAll();
                return true;
            }
            return false;
        }

        public void DoLayout()
        {
            // The flag stops re-entry, since a Height change or a child's SetText can call back
            // into DoLayout while bounds are being set. A zero width, as before the header is
            // docked, leaves the previous layout as it was.
            if (busy || Width <= 0) return;
            busy = true;
            try
            {
                int W = ClientSize.Width;

                // The detail fields share one column as wide as the widest of
                // them, with their captions beside it.
                int labelW = 0, docCol = 0;
                foreach (Seg s in docRows)
                {
                    labelW = Math.Max(labelW, TextRenderer.MeasureText(s.Caption.Text, s.Caption.Font).Width + 4);
                    docCol = Math.Max(docCol, s.Width);
                }
                int rows = docRows.Count;
                // Centres the stack on the tile. One row starts at 12 + (64 - 30) / 2 = 29. Two
                // rows (30 + 4 + 30 = 64) fill the tile exactly from 12. Any more rows start above
                // the tile's top.
                int stackY = TileTop + (TileH - (rows * RowH + Math.Max(0, rows - 1) * RowGap)) / 2;
                foreach (Seg s in docRows)
                {
                    // Inputs take the left column, and their captions sit 8px to their right.
                    FieldStyler.SetFrame(s.Input, new Rectangle(Pad, stackY, docCol, RowH));
                    s.Caption.Bounds = new Rectangle(Pad + docCol + 8, stackY, labelW, RowH);
                    stackY += RowH + RowGap;
                }
                int subW = rows > 0 ? (Pad + docCol + 8 + labelW) : Pad;

                int rowsW = 0, fullW = 0;
                foreach (Button b in tools) { rowsW += 48; fullW += FullToolWidth(b) + 8; }

                // The tile is centred and may grow up to three times its base
                // width while it leaves room for the side columns.
                int leftW = Math.Max(rows > 0 ? (subW + Gap) : Pad, rowsW > 0 ? (Pad + rowsW) : Pad) + SideGap;
                // The reserved side is the wider of the two columns and is taken on both sides, so
                // the tile stays centred. The base width is kept even when W - 2 * leftW is
                // smaller. With W 1000, leftW 200 and a base of 168, tileW is min(504, 600) = 504,
                // placed at x 248.
                int tileW = Math.Max(tileBaseW, Math.Min(tileBaseW * 3, W - 2 * leftW));
                int x = (W - tileW) / 2;
                tile = new Rectangle(x, TileTop, tileW, TileH);
                int rightEdge = W - Pad;
                // When the actions' full texts do not fit right of the tile,
                // they show their glyphs only.
                bool compact = fullW > rightEdge - (x + tileW + SideGap);
                // (88 - 36) / 2 = 26, which centres the 36px actions in row 1.
                int ty = (Row1Height - FieldH) / 2;

                // Laid out right to left from the header's right edge.
                int tx = rightEdge;
                // The last action added sits at the right edge and the first one nearest the tile,
                // with 8px between them.
                for (int i = tools.Count - 1; i >= 0; i--)
                {
                    Button b = tools[i];
                    b.Text = compact ? "" : toolText[b];
                    int w = compact ? 40 : FullToolWidth(b);
                    tx -= w;
                    b.SetBounds(tx, ty, w, FieldH);
                    tx -= 8;
                }
                if (row2.Count > 0)
                {
                    int r2y = Row1Height + Row2Pad;
                    int trailW = TrailingWidth();
                    int locked = 0, flex = 0;
                    foreach (Seg s in row2)
                    {
                        if (s.Caption != null)
                            locked += TextRenderer.MeasureText(s.Caption.Text, s.Caption.Font).Width + 4 + 8;
                        if (s.Width > 0) locked += s.Width; else flex++;
                        locked += Gap;
                    }
                    int rowW = W - 32 - locked - (trailing != null ? trailW + Row2Pad : 0);
                    // The fixed parts come first: captions with their 4 + 8, set widths, and one
                    // Gap per field. Flexible fields share what is left equally and never get less
                    // than 120 each. With W 900, locked 400 and no trailing control, two flexible
                    // fields get (900 - 32 - 400) / 2 = 234. The 32 is the 16px pad at each side.
                    int auto = flex > 0 ? Math.Max(120, rowW / flex) : 0;
                    int xx = W - 16;
                    foreach (Seg s in row2)
                    {
                        if (s.Caption != null)
                        {
                            int cw = TextRenderer.MeasureText(s.Caption.Text, s.Caption.Font).Width + 4;
                            s.Caption.Bounds = new Rectangle(xx - cw, r2y, cw, FieldH);
                            xx -= cw + 8;
                        }
                        int w = s.Width > 0 ? s.Width : auto;
                        if (FieldStyler.IsDecorated(s.Input))
                            FieldStyler.SetFrame(s.Input, new Rectangle(xx - w, r2y, w, FieldH));
                        else
                            s.Input.SetBounds(xx - w, r2y, w, FieldH);
                        xx -= w + Gap;
                    }
                    // The trailing control follows the last field.
                    if (trailing != null)
                    {
                        // A DocChip without text reports PreferredWidth 0, so an empty chip set
                        // with width 0 is hidden.
                        trailing.Visible = trailW > 0;
                        // xx is one Gap left of the last field, so adding Gap back gives that
                        // field's left edge. Row2Pad is the space left before the trailing
                        // control.
                        trailing.SetBounds(xx + Gap - Row2Pad - trailW, r2y, trailW, FieldH);
                    }
                }
                Invalidate();
            }
            finally { busy = false; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawn before base.OnPaint, so Paint event handlers draw over the header.
            PaintHeader(e.Graphics);
            base.OnPaint(e);
        }
        private void PaintHeader(Graphics g)
        {
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int W = Width;

            // The second row sits on a faint tint under a thin rule.
            if (row2.Count > 0)
            {
                using (SolidBrush band = new SolidBrush(Row2Back))
                    g.FillRectangle(band, 0, Row1Height, W, Height - Row1Height);
                using (Pen p = new Pen(Hairline))
                    g.DrawLine(p, 0, Row1Height, W, Row1Height);
            }
            using (Pen p = new Pen(Hairline))
                g.DrawLine(p, 0, Height - 1, W, Height - 1);
            using (SolidBrush a = new SolidBrush(accent))
                g.FillRectangle(a, 0, 0, W, 3);

            // The tile stays empty until DoLayout has run with a positive width.
            if (tile.Width <= 0) return;
            using (GraphicsPath badge = LoginPaint.RoundedRect(tile, 12f))
            using (SolidBrush sb = new SolidBrush(soft))
                g.FillPath(sb, badge);
            PaintTileContent(g, tile, accent,
                icon, title, subtitle);
        }

        /// <summary>The tile's content: the icon on a white rounded disc at
        /// the right, the title and, when given, the subtitle beside it.</summary>
        internal static void PaintTileContent(Graphics g, Rectangle tile, Color accent,
            Image icon, string title, string subtitle)
        {
            // On the 64px tile the disc is 48px square with an 8px margin. The icon is centred in
            // it at its own size.
            int iconSide = tile.Height - 16;
            Rectangle iconR = new Rectangle(tile.Right - 8 - iconSide, tile.Y + 8, iconSide, iconSide);
            using (GraphicsPath disc = LoginPaint.RoundedRect(iconR, 12f))
            using (SolidBrush db = new SolidBrush(Color.FromArgb(200, Color.White)))
                g.FillPath(db, disc);
            if (icon != null) g.DrawImage(icon, iconR.X + (iconR.Width - icon.Width) / 2, iconR.Y + (iconR.Height - icon.Height) / 2);
            // The text area runs from 8px inside the tile's left edge to 8px short of the disc.
            Rectangle text = new Rectangle(tile.X + 8, tile.Y, iconR.X - 8 - (tile.X + 8), tile.Height);
            using (Font tf = new Font("Tahoma", 12.5f, FontStyle.Bold, GraphicsUnit.Point, (byte)178))
                TextRenderer.DrawText(g, clsDigits.Convert(title ?? ""), tf,
                    new Rectangle(text.X, tile.Y + 9, text.Width, 28),
                    accent, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            if (!string.IsNullOrEmpty(subtitle))
            {
                using (Font sf = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)178))
                    TextRenderer.DrawText(g, clsDigits.Convert(subtitle), sf,
                        new Rectangle(text.X, tile.Y + 38, text.Width, 20),
                        Muted, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip is not held in a components container, so it is disposed here.
            if (disposing) tips.Dispose();
            base.Dispose(disposing);
        }

        private sealed class Seg
        {
            public Label Caption;
            public Control Input;
            public int Width;
        }
    }



    /// <summary>
    /// A rounded, non-selectable label chip that shows a document reading as
    /// text on the page.
    /// </summary>
    internal sealed class DocChip : Control
    {
        private Color fill = Color.White;
        private Color ink = Color.Black;
        public DocChip()
        {
            // Not Selectable, so the chip does not take focus.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                   | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
            BackColor = Color.FromArgb(0xF8, 0xFA, 0xFC);
            RightToLeft = RightToLeft.Yes;
            Font = new Font("Tahoma", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte)178);
        }

        /// <summary>Measured from the text it paints; 0 when there is no text.</summary>
        public int PreferredWidth
        {
            get
            {
                // The 30 covers the 12px text inset on each side plus 6px to spare.
                return Text.Length == 0 ? 0
                    : TextRenderer.MeasureText(Text, Font).Width + 30;
            }
        }
        public void SetText(string text, Color back, Color fore)
        {
            Text = clsDigits.Convert(text ?? "");
            fill = back; ink = fore;
            Invalidate();
            // Only a DocHeader that is the direct parent re-runs its layout, so a trailing chip is
            // resized to its new text.
            DocHeader h = Parent as DocHeader;
            if (h != null) h.DoLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            // An empty chip shows only its background.
            if (Text.Length == 0) return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The half-pixel inset keeps the antialiased edge inside the control, and a radius of
            // half the height rounds the ends fully.
            using (GraphicsPath p = LoginPaint.RoundedRect(new RectangleF(.5f, .5f, Width - 1, Height - 1), Height / 2f))
            using (SolidBrush b = new SolidBrush(fill)) g.FillPath(b, p);

            TextRenderer.DrawText(e.Graphics, Text, Font,
                new Rectangle(12, 0, Width - 24, Height),
                ink, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter
                   | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine
                   | TextFormatFlags.VerticalCenter);
        }
    }
}
