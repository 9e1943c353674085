/*
 * Two owner-drawn, right-to-left controls for the product form, plus a small holder of a stored
 * third-unit value and its two display texts. TypeLegend paints one band per entry, with the name
 * on the right and the code on the left, and highlights the entry whose Id equals SelectedId;
 * clicking a band selects that entry and raises TypeClicked with its Id. WarehouseList paints the
 * rows it is given in name, quantity and optional price columns, then a separator and a bold total
 * row; with no rows it paints only the empty text. Neither control computes anything: callers pass
 * preformatted strings through SetEntries or Show, and each call repaints the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmProduct
    {
        /// <summary>مقدار ذخیره‌شدهٔ واحد سوم همراه متن‌هایی که هنگام نمایش در جعبه‌ها بود.</summary>
        private sealed class LoadedUnit3
        {
            public decimal Stored3;
            public string Text2;
            public string Text3;
        }

        /// <summary>راهنمای نوع‌های کالا: هر ردیف نام نوع و پیشوند کد؛ کلیک روی ردیف نوع را برمی‌گزیند.</summary>
        private sealed partial class TypeLegend
        {
            public sealed class Entry
            {
                public byte Id;
                public string Name;
                public string Code;
            }

            /// <summary>
            /// This list is never null, because SetEntries turns null into an empty list, so
            /// OnPaint and OnMouseClick can index it without checking.
            /// </summary>
            private List<Entry> _entries = new List<Entry>();
            private byte _selectedId;

            public TypeLegend()
            {
                DoubleBuffered = true;
                RightToLeft = RightToLeft.Yes;
                Cursor = Cursors.Hand;
            }

            public byte SelectedId
            {
                get { return _selectedId; }
                // The setter repaints at once, so the highlight follows the new selection whether
                // it was set by code or by a click.
                set { _selectedId = value; Invalidate(); }
            }

            public void SetEntries(List<Entry> entries)
            {
                _entries = entries ?? new List<Entry>();
                Invalidate();
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                // The clicked band is found by integer division: with a RowHeight of 24, a click
                // at Y = 50 gives 50 / 24 = 2, the third entry. A click below the last band gives
                // an index past the list and is ignored.
                int i = e.Y / RowHeight;
                if (i >= 0 && i < _entries.Count)
                {
                    // SelectedId is set before TypeClicked is raised, so the highlight has already
                    // moved when handlers run.
                    SelectedId = _entries[i].Id;
                    TypeClicked?.Invoke(_entries[i].Id);
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis;
                for (int i = 0; i < _entries.Count; i++)
                {
                    // Each entry is a full-width band at i * RowHeight. The name fills the area
                    // from 70 px to 6 px short of the right edge, and the code sits in the
                    // leftmost 66 px in muted grey.
                    var r = new Rectangle(0, i * RowHeight, Width, RowHeight);
                    bool sel = _entries[i].Id == _selectedId;
                    if (sel)
                        using (var b = new SolidBrush(Color.FromArgb(219, 234, 254))) e.Graphics.FillRectangle(b, r);
                    TextRenderer.DrawText(e.Graphics, _entries[i].Name, Font, new Rectangle(r.X + 70, r.Y, r.Width - 76, r.Height), TitleColor, flags | TextFormatFlags.Right);
                    TextRenderer.DrawText(e.Graphics, _entries[i].Code, Font, new Rectangle(r.X + 4, r.Y, 66, r.Height), Color.FromArgb(100, 116, 139), flags | TextFormatFlags.Left);
                }
            }
        }

        /// <summary>فهرست موجودی انبارها با سطر جمع (و در حالت اول دوره، بهای واحد).</summary>
        private sealed class WarehouseList : Control
        {
            public sealed class Line
            {
                public string Name;
                public string Qty;
                public string Price;
            }

            private const int RowHeight = 24;
            /// <summary>
            /// As in TypeLegend, Show replaces a null list with an empty one, so painting never
            /// sees null.
            /// </summary>
            private List<Line> _rows = new List<Line>();
            private bool _withPrice;
            private string _totalQty = "", _totalPrice = "", _empty = "";

            public WarehouseList()
            {
                DoubleBuffered = true;
                RightToLeft = RightToLeft.Yes;
            }

            public void Show(List<Line> rows, bool withPrice, string totalQty, string totalPrice, string emptyText)
            {
                _rows = rows ?? new List<Line>();
                _withPrice = withPrice;
                _totalQty = totalQty ?? "";
                _totalPrice = totalPrice ?? "";
                _empty = emptyText ?? "";
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var g = e.Graphics;
                var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis;
                var muted = Color.FromArgb(100, 116, 139);
                if (_rows.Count == 0)
                {
                    // With no rows, the empty text is centred and wrapped over the whole client
                    // area, and the separator and total row are skipped.
                    TextRenderer.DrawText(g, _empty, Font, ClientRectangle, muted, flags | TextFormatFlags.HorizontalCenter | TextFormatFlags.WordBreak);
                    return;
                }
                // The quantity column is always 70 px wide. The price column takes 80 px only in
                // price mode; otherwise it is 0 and DrawRow skips it.
                int qtyW = 70, priceW = _withPrice ? 80 : 0;
                int y = 0;
                foreach (var row in _rows)
                {
                    DrawRow(g, y, row.Name, row.Qty, row.Price, TitleColor, flags, qtyW, priceW);
                    y += RowHeight;
                }
                // The separator is drawn where the next row would start, and the total row is
                // drawn 2 px below it.
                using (var pen = new Pen(Color.FromArgb(226, 232, 240))) g.DrawLine(pen, 0, y, Width, y);
                // The bold font is created for each paint and disposed straight after the total
                // row is drawn.
                using (var bold = new Font(Font, FontStyle.Bold))
                {
                    DrawRow(g, y + 2, "جمع", _totalQty, _totalPrice, TitleColor, flags, qtyW, priceW, bold);
                }
            }

            private void DrawRow(Graphics g, int y, string name, string qty, string price, Color color, TextFormatFlags flags, int qtyW, int priceW, Font font = null)
            {
                font = font ?? Font;
                // Columns are laid out right to left. For a Width of 300 in price mode, nameW =
                // 300 − 70 − 80 − 8 = 142, so the name spans 154–296, the quantity 84–154 and the
                // price 0–80. Without a price, the name spans 74–296 and the quantity 4–74.
                int nameW = Math.Max(10, Width - qtyW - priceW - 8);
                TextRenderer.DrawText(g, name, font, new Rectangle(Width - nameW - 4, y, nameW, RowHeight), color, flags | TextFormatFlags.Right);
                TextRenderer.DrawText(g, qty, font, new Rectangle(priceW + 4, y, qtyW, RowHeight), color, flags | TextFormatFlags.Left);
                if (priceW > 0)
                    TextRenderer.DrawText(g, price, font, new Rectangle(0, y, priceW, RowHeight), color, flags | TextFormatFlags.Left);
            }
        }
    }
}
