/*
 * Shows one day's invoices as four summary tiles and a list with one row per invoice. `_day` is
 * the only state that changes. The previous, next and today buttons change it and then call
 * `Reload`, which fetches that day's invoices from `PosService`, sums them into the tiles and
 * rebuilds the list. Each tile's value is kept in a hidden child label and drawn by the tile's own
 * `Paint` handler. When the fetch fails, the tiles show dashes and the list shows the innermost
 * error message.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>Daily sales report.</summary>
    public class frmSalesReport : PosDialog
    {
        private readonly PosService _service;
        private readonly string _currencyUnit;
        /// <summary>
        /// Starts at today; only `MoveDay` and the today button change it, and each change is
        /// followed by `Reload`.
        /// </summary>
        private DateTime _day = DateTime.Today;
        private readonly TileGrid _grid;
        private readonly Label _lblDate;
        private readonly PosButton _btnNext;
        private readonly Panel _tileCount, _tileTotal, _tileReceived, _tileDebt;

        public frmSalesReport(PosService service, string currencyUnit)
        {
            _service = service;
            // Null, empty or whitespace-only units fall back to the default currency text.
            _currencyUnit = string.IsNullOrWhiteSpace(currencyUnit) ? "ریال" : currencyUnit;
            BackColor = PosTheme.Background;
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;
            var wa = Screen.FromPoint(Cursor.Position).WorkingArea;
            // Capped at 1060×800 and kept 40 pixels inside the working area of the screen under
            // the cursor.
            ClientSize = new Size(Math.Min(1060, wa.Width - 40), Math.Min(800, wa.Height - 40));

            var title = new Label
            {
                Text = "گزارش فروش روزانه",
                Dock = DockStyle.Top,
                Height = 64,
                Font = PosTheme.Font(16f, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = PosTheme.Header,
                TextAlign = ContentAlignment.MiddleCenter,
            };
            MakeDraggable(title);

            // date navigation
            var nav = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 78,
                Padding = new Padding(12, 10, 12, 8),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Surface,
                WrapContents = false,
            };
            var prev = new PosButton { Text = "روز قبل", Size = new Size(120, 58), Color = PosTheme.Header, Outline = true };
            prev.Click += (s, e) => MoveDay(-1);
            _lblDate = new Label { AutoSize = false, Size = new Size(230, 58), Font = PosTheme.Font(12f, FontStyle.Bold), ForeColor = PosTheme.Text, TextAlign = ContentAlignment.MiddleCenter };
            // Starts hidden; `Reload` shows it only for days before today, so the report can't
            // move into the future.
            _btnNext = new PosButton { Text = "روز بعد", Size = new Size(120, 58), Color = PosTheme.Header, Outline = true, Visible = false };
            _btnNext.Click += (s, e) => MoveDay(1);
            var today = new PosButton { Text = "امروز", Size = new Size(110, 58), Color = PosTheme.Success };
            today.Click += (s, e) => { _day = DateTime.Today; Reload(); };
            nav.Controls.Add(prev);
            nav.Controls.Add(_lblDate);
            nav.Controls.Add(_btnNext);
            nav.Controls.Add(today);

            // summary tiles
            var stats = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 100,
                Padding = new Padding(12, 10, 12, 10),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Background,
                WrapContents = false,
            };
            _tileCount = StatTile("تعداد فاکتور", PosTheme.Header);
            _tileTotal = StatTile("جمع فروش", PosTheme.Accent);
            _tileReceived = StatTile("جمع دریافتی", PosTheme.Success);
            _tileDebt = StatTile("جمع بدهکاری", PosTheme.Warning);
            stats.Controls.Add(_tileCount);
            stats.Controls.Add(_tileTotal);
            stats.Controls.Add(_tileReceived);
            stats.Controls.Add(_tileDebt);

            _grid = new TileGrid { Dock = DockStyle.Fill, TileStyle = TileStyle.Row, RowHeight = 84, EmptyText = "فاکتوری در این روز ثبت نشده است" };
            var closeRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 84, Padding = new Padding(12), FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Surface };
            var close = new PosButton { Text = "بستن", Size = new Size(160, 62), Color = PosTheme.MutedText, Outline = true };
            close.Click += (s, e) => { DialogResult = DialogResult.Cancel; };
            closeRow.Controls.Add(close);

            // Docked controls are laid out from the last one added to the first. The title (added
            // last) takes the top edge, then the nav bar, then the stats row below it; the close
            // row takes the bottom and the fill-docked grid gets the space left.
            Controls.Add(_grid);
            Controls.Add(closeRow);
            Controls.Add(stats);
            Controls.Add(nav);
            Controls.Add(title);

            // Fills the tiles and list for today before the dialog is first shown.
            Reload();
        }

        /// <summary>
        /// `Tag` holds the accent colour used by the border and value text. The value lives in a
        /// hidden label at `Controls[0]`, so `SetTileValue` can change it without keeping a
        /// separate field per tile.
        /// </summary>
        private static Panel StatTile(string caption, Color accent)
        {
            var tile = new Panel { Size = new Size(230, 80), Margin = new Padding(6, 0, 0, 0), BackColor = Color.White, Tag = accent };
            tile.Paint += (s, e) =>
            {
                var g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var path = PosTheme.RoundRect(new RectangleF(0.5f, 0.5f, tile.Width - 1, tile.Height - 1), 12f))
                {
                    using (var b = new SolidBrush(Color.White)) g.FillPath(b, path);
                    using (var p = new Pen((Color)tile.Tag, 2f)) g.DrawPath(p, path);
                }
                var c = new Rectangle(14, 10, tile.Width - 28, 22);
                using (var f = PosTheme.Font(9.5f)) using (var fmt = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(caption, f, new SolidBrush(PosTheme.MutedText), c, fmt);
                // Empty until the first `SetTileValue`; the `Count` check stops `Paint` from
                // failing before the hidden label is added.
                string value = tile.Controls.Count > 0 ? tile.Controls[0].Text : "";
                var r = new Rectangle(14, 34, tile.Width - 28, tile.Height - 42);
                using (var f2 = PosTheme.Font(14f, FontStyle.Bold)) using (var b = new SolidBrush((Color)tile.Tag))
                using (var fmt2 = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(value, f2, b, r, fmt2);
            };
            var valueLabel = new Label { Text = "", Visible = false };
            tile.Controls.Add(valueLabel);
            return tile;
        }

        /// <summary>
        /// Assumes the tile was made by `StatTile`, whose only child is the value label.
        /// `Invalidate` is needed because the label is hidden, so changing its text alone would not
        /// redraw the tile.
        /// </summary>
        private static void SetTileValue(Panel tile, string value)
        {
            tile.Controls[0].Text = value;   // only ever the inner value label here
            tile.Invalidate();
        }

        private void MoveDay(int delta)
        {
            // A delta of -1 goes back one day and +1 goes forward one day.
            _day = _day.AddDays(delta);
            Reload();
        }

        private void Reload()
        {
            _lblDate.Text = Persian.DayName(_day) + "  " + Persian.Date(_day);
            // Visible only for days strictly before today; for example, stepping forward from
            // yesterday to today hides it again.
            _btnNext.Visible = _day.Date < DateTime.Today;
            try
            {
                // The date shown above is updated before the fetch, so it stays correct even if
                // the fetch throws.
                var list = _service.ListInvoices(_day);
                decimal total = 0, received = 0, debt = 0;
                // Each total is a plain sum of the invoice fields. Debt is summed as stored, not
                // worked out as total minus received; for example, totals 100 and 50 with received
                // 100 and 20 give 150 and 120.
                foreach (var i in list) { total += i.Total; received += i.Received; debt += i.Debt; }
                SetTileValue(_tileCount, Persian.Number(list.Count));
                SetTileValue(_tileTotal, Persian.Money(total) + " " + _currencyUnit);
                SetTileValue(_tileReceived, Persian.Money(received) + " " + _currencyUnit);
                SetTileValue(_tileDebt, Persian.Money(debt) + " " + _currencyUnit);
                // One row per invoice: settled invoices are drawn in the success colour and unpaid
                // ones in the warning colour. The invoice object is kept in `Tag`.
                _grid.SetTiles(list.Select(i => new Tile
                {
                    Title = "فاکتور " + Persian.Number(i.DocumentNumber) + "   -   " + Persian.TableText(i.TableNumber),
                    SubTitle = Persian.Time(i.DateTime) + "   •   "
                        + Persian.Quantity(i.ItemCount) + " قلم   •   "
                        + Persian.Money(i.Total) + " " + _currencyUnit + "   •   "
                        + (i.Settled ? "تسویه" : "بدهکار " + Persian.Money(i.Debt) + " " + _currencyUnit),
                    IconText = Persian.Number(i.DocumentNumber),
                    Color = i.Settled ? PosTheme.Success : PosTheme.Warning,
                    Tag = i,
                }));
            }
            catch (Exception ex)
            {
                // Walks to the innermost exception so the message shown is the underlying cause,
                // not a wrapper.
                var e = ex;
                for (; e.InnerException != null; e = e.InnerException) { }
                SetTileValue(_tileCount, "-"); SetTileValue(_tileTotal, "-");
                SetTileValue(_tileReceived, "-"); SetTileValue(_tileDebt, "-");
                // Clears the stale rows and tiles from the previous day so old figures don't
                // appear next to the error.
                _grid.SetTiles(new Tile[0]);
                _grid.EmptyText = "خطا در خواندن فاکتورها: " + e.Message;
            }
        }
    }
}
