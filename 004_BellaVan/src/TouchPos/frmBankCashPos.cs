/*
 * Shows deposits into and withdrawals from each bank account and cash box over a date range chosen
 * on a touch screen. Preset buttons and the two date buttons set _from and _to through Range or
 * AskDate, and every change ends in Reload. Reload asks clsBankCashSummary.Load for that range and
 * fills four stat tiles and one row tile per bank or cash line. Month, year and typed dates are
 * all worked out in the shared Persian calendar. A stat tile stores its shown text in a hidden
 * child label that its paint handler reads, so values must go through SetTileValue.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// واریز و برداشت بانک‌ها و صندوق‌ها در یک بازه تاریخی.
    /// </summary>
    public class frmBankCashPos : PosDialog
    {
        /// <summary>
        /// Shared by every instance and used for month and year starts, for packing the current
        /// date into the numpad prompt, and for parsing typed dates.
        /// </summary>
        static readonly System.Globalization.PersianCalendar Calendar = new System.Globalization.PersianCalendar();

        readonly string _currencyUnit;
        readonly TileGrid _grid;
        readonly PosButton _btnFrom;
        readonly PosButton _btnTo;
        readonly Panel _tileReceipt, _tilePayment, _tileNet, _tileBalance;
        /// <summary>
        /// Both bounds start at today, so the constructor's Reload shows today's figures; AskDate
        /// keeps _from no later than _to, while Range takes its bounds as given.
        /// </summary>
        DateTime _from = DateTime.Today;
        DateTime _to = DateTime.Today;

        public frmBankCashPos(string currencyUnit)
        {
            // A null or blank unit falls back to a fixed default unit word.
            _currencyUnit = string.IsNullOrWhiteSpace(currencyUnit) ? "ریال" : currencyUnit;
            BackColor = PosTheme.Background;
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;
            // The dialog is at most 1060 by 800 but shrinks to stay 40 pixels inside the working
            // area of the screen under the cursor.
            ClientSize = new Size(Math.Min(1060, Screen.FromPoint(Cursor.Position).WorkingArea.Width - 40), Math.Min(800, Screen.FromPoint(Cursor.Position).WorkingArea.Height - 40));

            var header = new Label
            {
                Text = "واریز و برداشت بانک‌ها و صندوق‌ها",
                Dock = DockStyle.Top,
                Height = 64,
                Font = PosTheme.Font(16f, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = PosTheme.Header,
                TextAlign = ContentAlignment.MiddleCenter
            };
            MakeDraggable(header);

            var presets = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 78,
                Padding = new Padding(12, 10, 12, 8),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Surface,
                WrapContents = false
            };
            // Only this preset uses the Success colour, which also makes Preset draw it filled
            // instead of outlined.
            presets.Controls.Add(Preset("امروز", () => Range(DateTime.Today, DateTime.Today), PosTheme.Success));
            presets.Controls.Add(Preset("دیروز", () => Range(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(-1)), PosTheme.Header));
            // AddDays(-6) through today, both ends inclusive, covers seven days.
            presets.Controls.Add(Preset("۷ روز اخیر", () => Range(DateTime.Today.AddDays(-6), DateTime.Today), PosTheme.Header));
            presets.Controls.Add(Preset("این ماه", () => Range(MonthStart(DateTime.Today), DateTime.Today), PosTheme.Header));
            // PreviousMonth is passed as the action itself because it computes both of its bounds.
            presets.Controls.Add(Preset("ماه قبل", PreviousMonth, PosTheme.Header));
            presets.Controls.Add(Preset("امسال", () => Range(YearStart(DateTime.Today), DateTime.Today), PosTheme.Header));

            var custom = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 78,
                Padding = new Padding(12, 10, 12, 8),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Surface,
                WrapContents = false
            };
            _btnFrom = new PosButton { Size = new Size(260, 58), Color = PosTheme.AccentDark, Outline = true, Margin = new Padding(3, 3, 12, 3) };
            _btnFrom.Click += (s, e) => AskDate(true);
            _btnTo = new PosButton { Size = new Size(260, 58), Color = PosTheme.AccentDark, Outline = true, Margin = new Padding(3, 3, 12, 3) };
            _btnTo.Click += (s, e) => AskDate(false);
            custom.Controls.Add(_btnFrom);
            custom.Controls.Add(_btnTo);

            var totals = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 100,
                Padding = new Padding(12, 10, 12, 10),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Background,
                WrapContents = false
            };
            _tileReceipt = StatTile("جمع واریز به بانک‌ها", PosTheme.Success);
            _tilePayment = StatTile("جمع برداشت از بانک‌ها", PosTheme.Warning);
            _tileNet = StatTile("جمع بازه", PosTheme.Header);
            _tileBalance = StatTile("موجودی فعلی بانک‌ها", PosTheme.Accent);
            totals.Controls.Add(_tileReceipt);
            totals.Controls.Add(_tilePayment);
            totals.Controls.Add(_tileNet);
            totals.Controls.Add(_tileBalance);

            _grid = new TileGrid { Dock = DockStyle.Fill, TileStyle = TileStyle.Row, RowHeight = 96, EmptyText = "حساب بانکی تعریف نشده است" };

            var footer = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 84,
                Padding = new Padding(12),
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = PosTheme.Surface
            };
            var close = new PosButton { Text = "بستن", Size = new Size(160, 62), Color = PosTheme.MutedText, Outline = true };
            close.Click += (s, e) => DialogResult = DialogResult.Cancel;
            footer.Controls.Add(close);

            // Docking is applied in reverse of the add order, so the header added last sits on
            // top, followed by presets, custom and totals. The footer docks to the bottom, and the
            // grid, added first, fills what is left.
            Controls.Add(_grid);
            Controls.Add(footer);
            Controls.Add(totals);
            Controls.Add(custom);
            Controls.Add(presets);
            Controls.Add(header);
            // This must run after _grid and the tiles exist, because Reload writes to all of them.
            Reload();
        }

        PosButton Preset(string text, Action pick, Color color)
        {
            // Outline is true for every colour except Success.
            var b = new PosButton { Text = text, Size = new Size(150, 58), Color = color, Outline = color != PosTheme.Success, Margin = new Padding(3, 3, 8, 3) };
            b.Click += (s, e) => pick();
            return b;
        }

        /// <summary>
        /// Both bounds are cut to their date part before reloading; the order of the bounds is not
        /// checked here.
        /// </summary>
        void Range(DateTime from, DateTime to)
        {
            _from = from.Date;
            _to = to.Date;
            Reload();
        }

        void PreviousMonth()
        {
            var start = MonthStart(DateTime.Today);
            // One day before this month's first day is the last day of the previous month, and its
            // MonthStart is that month's first day. If today is in month 7, the range runs from
            // day 1 of month 6 to its last day.
            var prev = MonthStart(start.AddDays(-1));
            Range(prev, start.AddDays(-1));
        }

        static DateTime MonthStart(DateTime date)
        {
            // Returns the ordinary DateTime at midnight of day 1 of the Persian month that
            // contains date.
            return Calendar.ToDateTime(Calendar.GetYear(date), Calendar.GetMonth(date), 1, 0, 0, 0, 0);
        }

        static DateTime YearStart(DateTime date)
        {
            return Calendar.ToDateTime(Calendar.GetYear(date), 1, 1, 0, 0, 0, 0);
        }

        /// <summary>
        /// Pre-fills the numpad with the chosen bound packed as Y*10000 + M*100 + D in Persian
        /// year, month and day. After a valid entry, the other bound is pulled along if the two
        /// would cross, and the view reloads.
        /// </summary>
        void AskDate(bool from)
        {
            var current = from ? _from : _to;
            var initial = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:0000}{1:00}{2:00}", Calendar.GetYear(current), Calendar.GetMonth(current), Calendar.GetDayOfMonth(current));
            var value = frmNumPad.Ask(this, (from ? "از تاریخ" : "تا تاریخ") + " — مثلاً ۱۴۰۵۰۷۱۸",
                decimal.Parse(initial, System.Globalization.CultureInfo.InvariantCulture), false);
            // A null result means the numpad was cancelled, so nothing changes.
            if (value == null) return;
            DateTime date;
            // Casting to long drops any fractional part the numpad may return.
            if (!TryParseDate((long)value.Value, out date))
            {
                AppMessageBox.Show(this, "تاریخ درست نیست. سال، ماه و روز را پشت هم بزنید؛ مثلاً ۱۴۰۵۰۷۱۸.", "تاریخ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (from)
            {
                _from = date;
                // Moving the start past the end drags the end to the same day, so the range never
                // turns inverted.
                if (_to < _from) _to = _from;
            }
            else
            {
                _to = date;
                if (_from > _to) _from = _to;
            }
            Reload();
        }

        /// <summary>
        /// Splits a packed value by division: value / 10000 is the year, the middle two digits are
        /// the month, and the last two are the day. A year under 100 gets 1400 added, so 30512
        /// gives year 3, which becomes 1403, with month 5 and day 12. Any month, day or year that
        /// PersianCalendar.ToDateTime rejects throws, and the method returns false.
        /// </summary>
        static bool TryParseDate(long value, out DateTime date)
        {
            // Assigned first so the out parameter has a value even when parsing fails.
            date = DateTime.Today;
            var year = value / 10000;
            var month = (value / 100) % 100;
            var day = value % 100;
            if (year < 100) year += 1400;
            try
            {
                date = Calendar.ToDateTime((int)year, (int)month, (int)day, 0, 0, 0, 0);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Builds a white rounded card. Its accent colour is kept in Tag and its value text in a
        /// hidden first child label. The paint handler draws the caption in muted text at the top
        /// and the value in the accent colour below it.
        /// </summary>
        static Panel StatTile(string caption, Color accent)
        {
            var tile = new Panel { Size = new Size(230, 80), Margin = new Padding(6, 0, 0, 0), BackColor = Color.White, Tag = accent };
            tile.Paint += (s, e) =>
            {
                var g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var path = PosTheme.RoundRect(new RectangleF(0.5f, 0.5f, tile.Width - 1, tile.Height - 1), 12))
                {
                    using (var fill = new SolidBrush(Color.White)) g.FillPath(fill, path);
                    using (var pen = new Pen((Color)tile.Tag, 2)) g.DrawPath(pen, path);
                }
                var head = new Rectangle(14, 10, tile.Width - 28, 22);
                using (var f = PosTheme.Font(9.5f))
                using (var b = new SolidBrush(PosTheme.MutedText))
                using (var format = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(caption, f, b, head, format);
                // A tile with no child label draws an empty value.
                var value = tile.Controls.Count > 0 ? tile.Controls[0].Text : "";
                var area = new Rectangle(14, 34, tile.Width - 28, tile.Height - 42);
                using (var f = PosTheme.Font(13f, FontStyle.Bold))
                using (var b = new SolidBrush((Color)tile.Tag))
                using (var format = PosTheme.Rtl(StringAlignment.Center, StringAlignment.Center))
                    g.DrawString(value, f, b, area, format);
            };
            // This invisible label is only storage; it must stay at index 0 because SetTileValue
            // and the paint handler both read Controls[0].
            tile.Controls.Add(new Label { Text = "", Visible = false });
            return tile;
        }

        static void SetTileValue(Panel tile, string value)
        {
            tile.Controls[0].Text = value;
            // Changing the hidden label does not repaint the panel, so the tile is invalidated to
            // redraw its value.
            tile.Invalidate();
        }

        string Money(decimal value)
        {
            // Persian.Money always receives a non-negative amount; a negative value gets a word
            // prefix instead, so -500 is shown as that prefix plus Money(500) plus the unit.
            return (value < 0 ? "منفی " + Persian.Money(-value) : Persian.Money(value)) + " " + _currencyUnit;
        }

        /// <summary>
        /// Cash lines get a prefix on their title and different words for in and out. The balance
        /// part appears only with clsAccess.CanSeeBankBalance, and the icon shows receipt and
        /// payment counts added together. The colour is Warning for any negative balance, otherwise
        /// Accent for cash and Success for banks. Tag keeps the source line.
        /// </summary>
        Tile LineTile(clsBankCashSummary.Line l, bool cash)
        {
            return new Tile
            {
                Title = (cash ? "صندوق  " : "") + l.Title + (l.Detail.Length > 0 ? "   •   " + l.Detail : ""),
                SubTitle = (cash ? "ورودی " : "واریز ") + Money(l.Receipt) + " (" + Persian.Number(l.ReceiptCount) + ")   •   " +
                           (cash ? "خروجی " : "برداشت ") + Money(l.Payment) + " (" + Persian.Number(l.PaymentCount) + ")   •   جمع بازه " +
                           Money(l.Net) + (clsAccess.CanSeeBankBalance ? "   •   موجودی فعلی " + Money(l.Balance) : ""),
                IconText = Persian.Number(l.ReceiptCount + l.PaymentCount),
                Color = l.Balance < 0 ? PosTheme.Warning : (cash ? PosTheme.Accent : PosTheme.Success),
                Tag = l
            };
        }

        void Reload()
        {
            // The button captions are updated before loading, so they show the chosen range even
            // if the load fails.
            _btnFrom.Text = "از تاریخ:  " + Persian.Date(_from);
            _btnTo.Text = "تا تاریخ:  " + Persian.Date(_to);
            _btnFrom.Invalidate();
            _btnTo.Invalidate();
            try
            {
                var r = clsBankCashSummary.Load(_from, _to);
                SetTileValue(_tileReceipt, Money(r.Receipt));
                SetTileValue(_tilePayment, Money(r.Payment));
                SetTileValue(_tileNet, Money(r.Net));
                // Users without balance access see a mask instead of the total balance.
                SetTileValue(_tileBalance, clsAccess.CanSeeBankBalance ? Money(r.Balance) : "•••");
                // Set again on every load because the error branch replaces it with the error
                // message.
                _grid.EmptyText = "حساب بانکی یا صندوقی تعریف نشده است";
                // Bank lines come first, then cash lines.
                _grid.SetTiles(r.Lines.Select(l => LineTile(l, false)).Concat(r.Cashes.Select(l => LineTile(l, true))).ToList());
            }
            catch (Exception ex)
            {
                // The full exception is logged, then unwrapped to its innermost cause so that
                // message is the one shown.
                clsErrorLog.Write(ex, "نقدی بانک‌ها در فروش لمسی");
                while (ex.InnerException != null) ex = ex.InnerException;
                SetTileValue(_tileReceipt, "-");
                SetTileValue(_tilePayment, "-");
                SetTileValue(_tileNet, "-");
                SetTileValue(_tileBalance, "-");
                // The grid is emptied so its EmptyText, now holding the error, is what the user
                // sees.
                _grid.SetTiles(new Tile[0]);
                _grid.EmptyText = "خطا در خواندن بانک‌ها: " + ex.Message;
            }
        }
    }
}
