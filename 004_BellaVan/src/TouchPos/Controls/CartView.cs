/*
 * Draws the current order's lines as fixed-height touch rows and turns taps on them into LineClick
 * events that name the line and the part of the row that was hit. Each row has remove, minus,
 * quantity and plus controls at its left, with the product name, unit price, any discount and the
 * net total to their right. SetLines replaces the shown list and the highlighted line, then
 * scrolls so the highlighted row is visible. ContentHeight tells the scrolling base control how
 * tall the list is. PartRects is the single source of button geometry: OnTap uses it for hit
 * testing and OnPaint for drawing, so the two stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.TouchPos.Controls
{
    /// <summary>
    /// Event data for LineClick: the line that was tapped and which part of its row the tap landed
    /// in.
    /// </summary>
    public class CartEventArgs : EventArgs
    {
        public CartEventArgs(CartLine line, CartPart part) { Line = line; Part = part; }
        public CartLine Line { get; private set; }
        public CartPart Part { get; private set; }
    }

    /// <summary>The interactive order list on the left side of the POS screen.</summary>
    public class CartView : TouchScrollControl
    {
        /// <summary>
        /// Fixed row height in pixels. SetLines, ContentHeight, OnTap and OnPaint all map a row
        /// index to y as index * RowH, so they must share this one value.
        /// </summary>
        private const int RowH = 78;
        /// <summary>
        /// Horizontal inset of the first button and of the row separator; also the vertical slack
        /// added to the tap targets.
        /// </summary>
        private const int Pad = 10;
        /// <summary>
        /// Diameter of the round plus and minus buttons and height of the quantity cell.
        /// </summary>
        private const int Btn = 44;

        /// <summary>
        /// Starts as an empty list so ContentHeight and OnPaint work before the first SetLines.
        /// </summary>
        private IList<CartLine> _lines = new List<CartLine>();
        /// <summary>
        /// Compared by reference in OnPaint, so only the very object held in _lines gets shaded.
        /// </summary>
        private CartLine _highlight;

        public event EventHandler<CartEventArgs> LineClick;

        public CartView()
        {
            BackColor = PosTheme.Surface;
        }

        public void SetLines(IList<CartLine> lines, CartLine highlight)
        {
            // Keeps a reference to the caller's list, not a copy, so later changes to that list
            // appear on the next repaint.
            _lines = lines;
            _highlight = highlight;
            // A null highlight, or one not in the list, gives -1 and skips the scroll adjustment.
            int index = highlight == null ? -1 : _lines.IndexOf(highlight);
            if (index >= 0)
            {
                // Example: highlighted index 5 gives top 390 and bottom 468. With ScrollY 0 and a
                // 300 px tall client the row is below the view, so the scroll moves to 168 and the
                // row sits at the bottom edge.
                int top = index * RowH;
                int bottom = top + RowH;
                if (top < ScrollY) { SetScroll(top); }
                else if (bottom > ScrollY + ClientSize.Height) { SetScroll(bottom - ClientSize.Height); }
            }
            // Re-clamp only: adding or removing a row must not jump back to the top.
            SetScroll(ScrollY);
            Invalidate();
        }

        /// <summary>
        /// Total scrollable height for the base control: 78 px per line, or 0 for an empty cart.
        /// </summary>
        protected override int ContentHeight { get { return _lines.Count * RowH; } }

        /// <summary>Buttons of a row, from the left: remove, minus, quantity, plus.</summary>
        private void PartRects(Rectangle row, out Rectangle plus, out Rectangle qty, out Rectangle minus, out Rectangle remove)
        {
            // Buttons are centred vertically in the row; with RowH 78 and Btn 44 the band starts
            // 17 px below the row top. The out parameters come in the order plus, qty, minus,
            // remove, but the layout runs left to right as remove, minus, qty, plus.
            int top = row.Y + (row.Height - Btn) / 2;
            // The remove circle is 36 px and is pushed down 4 px to centre it in the 44 px band.
            // At row.X 0 it spans x 10–46, minus spans 54–98, quantity 98–146 and plus 146–190.
            remove = new Rectangle(row.X + Pad, top + 4, 36, 36);
            minus = new Rectangle(remove.Right + 8, top, Btn, Btn);
            qty = new Rectangle(minus.Right, top, 48, Btn);
            plus = new Rectangle(qty.Right, top, Btn, Btn);
        }

        protected override void OnTap(Point p)
        {
            // The row index comes straight from p.Y, and the row rectangle below is built at index
            // * RowH in the same coordinates. Example: p.Y 170 gives index 2, a row from y 156 to
            // 234.
            int index = p.Y / RowH;
            // Taps past the last row are ignored and raise no event.
            if (index < 0 || index >= _lines.Count) { return; }
            Rectangle row = new Rectangle(0, index * RowH, ClientSize.Width, RowH);
            Rectangle plus, qty, minus, remove;
            PartRects(row, out plus, out qty, out minus, out remove);
            // A tap outside every enlarged button area counts as a tap on the row itself.
            CartPart part = CartPart.Row;
            // Targets are grown beyond their drawn size for fingers, and the grown areas overlap:
            // plus and minus reach into quantity, and remove reaches into minus. The first match
            // in this order wins, so plus and minus beat quantity and minus beats remove.
            if (Rectangle.Inflate(plus, 6, Pad).Contains(p)) { part = CartPart.Plus; }
            else if (Rectangle.Inflate(minus, 6, Pad).Contains(p)) { part = CartPart.Minus; }
            else if (Rectangle.Inflate(qty, 0, Pad).Contains(p)) { part = CartPart.Quantity; }
            else if (Rectangle.Inflate(remove, 8, 12).Contains(p)) { part = CartPart.Remove; }
            // The delegate is copied to a local before the null check, so a handler removed in
            // between cannot cause a null call.
            EventHandler<CartEventArgs> handler = LineClick;
            if (handler != null) { handler(this, new CartEventArgs(_lines[index], part)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The whole client area is cleared because every paint redraws all rows from scratch.
            g.Clear(BackColor);
            PosTheme.Prepare(g);
            // An empty cart shows only a centred hint and returns early, so no scroll indicator is
            // drawn.
            if (_lines.Count == 0)
            {
                using (Font f = PosTheme.Font(12f, FontStyle.Regular))
                using (SolidBrush muted = new SolidBrush(PosTheme.MutedText))
                using (StringFormat center = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                {
                    g.DrawString("برای شروع سفارش، روی محصولات بزنید", f, muted, ClientRectangle, center);
                }
                return;
            }

            using (Font nameFont = PosTheme.Font(11f, FontStyle.Bold))
            using (Font smallFont = PosTheme.Font(9f, FontStyle.Regular))
            using (Font qtyFont = PosTheme.Font(14f, FontStyle.Bold))
            using (Font totalFont = PosTheme.Font(11f, FontStyle.Bold))
            using (SolidBrush dark = new SolidBrush(PosTheme.Text))
            using (SolidBrush muted = new SolidBrush(PosTheme.MutedText))
            using (StringFormat rtl = PosTheme.Rtl(StringAlignment.Near, StringAlignment.Center))
            using (StringFormat center = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
            using (StringFormat far = PosTheme.Rtl(StringAlignment.Far, StringAlignment.Center))
            using (Pen line = new Pen(PosTheme.Border))
            {
                for (int i = 0; i < _lines.Count; i++)
                {
                    // Row y is shifted up by ScrollY; rows lying wholly above or below the client
                    // area are skipped.
                    Rectangle row = new Rectangle(0, i * RowH - ScrollY, ClientSize.Width, RowH);
                    if (row.Bottom < 0 || row.Top > ClientSize.Height) { continue; }
                    CartLine cl = _lines[i];
                    // Reference equality, so an equal but distinct CartLine is not shaded.
                    if (ReferenceEquals(cl, _highlight))
                    {
                        using (SolidBrush hl = new SolidBrush(Color.FromArgb(255, 247, 250)))
                        {
                            g.FillRectangle(hl, row);
                        }
                    }
                    Rectangle plus, qty, minus, remove;
                    PartRects(row, out plus, out qty, out minus, out remove);

                    // item name, unit price, discount (if any) and net total to the right of the buttons
                    float textLeft = plus.Right + 12;
                    // The text column runs from 12 px right of the plus button (x 202) to Pad
                    // short of the row's right edge.
                    float textWidth = row.Right - Pad - textLeft;
                    decimal discount = cl.Discount;
                    string unitText = "فی " + Persian.Money(cl.Product.Price);
                    using (SolidBrush accent = new SolidBrush(PosTheme.AccentDark))
                    {
                        // With a discount the row stacks four lines (name, unit price, discount,
                        // net total) in its 78 px. Without one it uses two, and unit price and net
                        // total share one rectangle, told apart only by their alignment.
                        if (discount > 0)
                        {
                            g.DrawString(cl.Product.Name, nameFont, dark, new RectangleF(textLeft, row.Y + 2, textWidth, 24), rtl);
                            g.DrawString(unitText, smallFont, muted, new RectangleF(textLeft, row.Y + 25, textWidth, 20), rtl);
                            g.DrawString("تخفیف " + Persian.Money(discount), smallFont, muted, new RectangleF(textLeft, row.Y + Btn, textWidth, 20), rtl);
                            g.DrawString(Persian.Money(cl.NetTotal), totalFont, accent, new RectangleF(textLeft, row.Y + 46, textWidth, 26), far);
                        }
                        else
                        {
                            RectangleF totalRect = new RectangleF(textLeft, row.Y + 42, textWidth, 28);
                            g.DrawString(cl.Product.Name, nameFont, dark, new RectangleF(textLeft, row.Y + 8, textWidth, 32), rtl);
                            g.DrawString(unitText, smallFont, muted, totalRect, rtl);
                            g.DrawString(Persian.Money(cl.NetTotal), totalFont, accent, totalRect, far);
                        }
                    }
                    // Plus uses the success colour and minus the dark neutral one; the quantity
                    // text sits between them.
                    DrawRoundButton(g, plus, PosTheme.Success, "+");
                    DrawRoundButton(g, minus, PosTheme.NeutralDark, "−");
                    g.DrawString(Persian.Quantity(cl.Quantity), qtyFont, dark, qty, center);
                    DrawRemove(g, remove);
                    // The separator is drawn one pixel above the row bottom and inset by Pad on
                    // both sides.
                    g.DrawLine(line, Pad, row.Bottom - 1, row.Right - Pad, row.Bottom - 1);
                }
            }
            // Drawn last so it sits on top of the rows.
            DrawScrollIndicator(g);
        }

        /// <summary>
        /// Fills a circle and draws a white bar across it; only the exact text "+" adds the
        /// vertical bar, and any other text gives a minus. For a 44 px button the arm is 9.68 px,
        /// so each bar is about 19 px long.
        /// </summary>
        private static void DrawRoundButton(Graphics g, Rectangle r, Color color, string text)
        {
            using (SolidBrush fill = new SolidBrush(color))
            {
                g.FillEllipse(fill, r);
            }
            using (Pen p = new Pen(Color.White, 3.5f))
            {
                float cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f, arm = r.Width * 0.22f;
                g.DrawLine(p, cx - arm, cy, cx + arm, cy);          // − sign
                if (text == "+")
                {
                    g.DrawLine(p, cx, cy - arm, cx, cy + arm);      // turns it into a +
                }
            }
        }

        /// <summary>
        /// Draws an outlined circle with an X inside, both in the accent colour. For the 36 px
        /// remove box each diagonal reaches about 7.9 px either side of the centre.
        /// </summary>
        private static void DrawRemove(Graphics g, Rectangle r)
        {
            using (Pen p = new Pen(PosTheme.Accent, 2.5f))
            {
                float arm = r.Width * 0.22f, cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f;
                g.DrawLine(p, cx - arm, cy - arm, cx + arm, cy + arm);
                g.DrawLine(p, cx - arm, cy + arm, cx + arm, cy - arm);
                g.DrawEllipse(p, r);
            }
        }
    }
}
