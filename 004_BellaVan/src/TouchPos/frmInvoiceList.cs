/*
 * Lists the saved invoices of one day as tiles and returns the tapped invoice's id together with
 * an edit or view mode. The mode buttons only change which mode is reported; the day buttons
 * change _day and rebuild the tiles, the date label and the count and total line through Reload. A
 * load failure empties the list and shows the innermost error message in the summary line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// Lists the registered (saved) invoices of a selected day and lets the user
    /// open the chosen one for edit or just to view.
    /// </summary>
    public class frmInvoiceList : PosDialog
    {
        private readonly PosService _service;
        private readonly Controls.TileGrid _grid;
        private readonly Label _lblDate;
        private readonly Label _lblSummary;
        private readonly Controls.PosButton _btnEdit;
        private readonly Controls.PosButton _btnView;
        /// <summary>
        /// Appended to every amount; a blank argument falls back to the constructor's default unit.
        /// </summary>
        private readonly string _currencyUnit;

        /// <summary>
        /// The mode reported with the next tapped invoice; SetMode keeps the two buttons' look in
        /// step with it.
        /// </summary>
        private PosMode _mode;
        /// <summary>
        /// The day being shown; only the time-of-day part is dropped through DateTime.Today, and
        /// MoveDay steps it by whole days.
        /// </summary>
        private DateTime _day = DateTime.Today;

        public frmInvoiceList(PosService service, PosMode initialMode, string currencyUnit)
        {
            _service = service;
            _currencyUnit = string.IsNullOrWhiteSpace(currencyUnit) ? "ریال" : currencyUnit;
            // Any initial mode other than View starts as Edit.
            _mode = (initialMode == PosMode.View) ? PosMode.View : PosMode.Edit;
            BackColor = PosTheme.Background;
            RightToLeft = RightToLeft.Yes;
            KeyPreview = true;

            Rectangle wa = Screen.FromPoint(Cursor.Position).WorkingArea;
            ClientSize = new Size(Math.Min(1000, wa.Width - 40), Math.Min(760, wa.Height - 40));

            Label title = new Label
            {
                Text = "فاکتورهای ثبت‌شده", Dock = DockStyle.Top, Height = 64,
                Font = PosTheme.Font(16, FontStyle.Bold), ForeColor = Color.White,
                BackColor = PosTheme.Header, TextAlign = ContentAlignment.MiddleCenter
            };
            MakeDraggable(title);

            FlowLayoutPanel nav = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 84, Padding = new Padding(12, 12, 12, 8),
                FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Surface, WrapContents = false
            };
            _btnEdit = new Controls.PosButton
            {
                Text = "ویرایش", SubText = "اصلاح فاکتور", Size = new Size(150, 62), Color = PosTheme.Warning
            };
            _btnEdit.Click += delegate { SetMode(PosMode.Edit); };
            _btnView = new Controls.PosButton
            {
                Text = "مشاهده", SubText = "فقط نمایش", Size = new Size(150, 62), Color = PosTheme.Header,
                Margin = new Padding(3, 3, 40, 3)
            };
            _btnView.Click += delegate { SetMode(PosMode.View); };

            Controls.PosButton btnPrev = new Controls.PosButton { Text = "روز قبل", Size = new Size(120, 62), Color = PosTheme.Header, Outline = true };
            btnPrev.Click += delegate { MoveDay(-1); };
            _lblDate = new Label { AutoSize = false, Size = new Size(200, 62), Font = PosTheme.Font(12, FontStyle.Bold), ForeColor = PosTheme.Text, TextAlign = ContentAlignment.MiddleCenter };
            Controls.PosButton btnNext = new Controls.PosButton { Text = "روز بعد", Size = new Size(120, 62), Color = PosTheme.Header, Outline = true };
            btnNext.Click += delegate { MoveDay(1); };
            Controls.PosButton btnToday = new Controls.PosButton { Text = "امروز", Size = new Size(110, 62), Color = PosTheme.Success };
            btnToday.Click += delegate { _day = DateTime.Today; Reload(); };

            nav.Controls.Add(_btnEdit);
            nav.Controls.Add(_btnView);
            nav.Controls.Add(btnPrev);
            nav.Controls.Add(_lblDate);
            nav.Controls.Add(btnNext);
            nav.Controls.Add(btnToday);

            _lblSummary = new Label
            {
                Dock = DockStyle.Top, Height = 34,
                Font = PosTheme.Font(10, FontStyle.Regular), ForeColor = PosTheme.MutedText,
                TextAlign = ContentAlignment.MiddleCenter
            };

            _grid = new Controls.TileGrid
            {
                Dock = DockStyle.Fill, TileStyle = TouchPos.Controls.TileStyle.Row, RowHeight = 84,
                EmptyText = "فاکتوری در این روز ثبت نشده است"
            };
            _grid.TileClick += delegate(object s, Controls.TileEventArgs e)
            {
                PosInvoiceSummary inv = e.Tile.Tag as PosInvoiceSummary;
                if (inv == null) return;
                SelectedInvoiceId = inv.InvoiceId;
                SelectedMode = _mode;
                // Captures the mode active at the moment of the tap, so switching modes after
                // opening still takes effect.
                DialogResult = DialogResult.OK;
            };

            FlowLayoutPanel bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, Height = 84, Padding = new Padding(12),
                FlowDirection = FlowDirection.LeftToRight, BackColor = PosTheme.Surface
            };
            Controls.PosButton btnClose = new Controls.PosButton
            {
                Text = "بستن", Size = new Size(160, 62), Color = PosTheme.MutedText, Outline = true
            };
            btnClose.Click += delegate { DialogResult = DialogResult.Cancel; };
            bar.Controls.Add(btnClose);

            // Docking is applied from the last added control first: title, then navigation, then
            // summary at the top, the bar at the bottom, and the grid fills the rest.
            Controls.Add(_grid);
            Controls.Add(bar);
            Controls.Add(_lblSummary);
            Controls.Add(nav);
            Controls.Add(title);

            // Styles the mode buttons before the first load so the initial mode shows right away.
            SetMode(_mode);
            Reload();
        }

        /// <summary>
        /// Set only when a tile is tapped; after Cancel both properties keep their defaults.
        /// </summary>
        public long SelectedInvoiceId { get; private set; }
        public PosMode SelectedMode { get; private set; }

        private void SetMode(PosMode mode)
        {
            _mode = mode;
            // The active mode's button is drawn filled and the other outlined; Invalidate repaints
            // both.
            _btnEdit.Outline = (mode != PosMode.Edit);
            _btnView.Outline = (mode != PosMode.View);
            _btnEdit.Invalidate();
            _btnView.Invalidate();
        }

        private void MoveDay(int delta)
        {
            // AddDays handles month and year boundaries, e.g. stepping back from the 1st gives the
            // last day of the previous month.
            _day = _day.AddDays(delta);
            Reload();
        }

        private void Reload()
        {
            // The date label is updated before the service call, so it shows the chosen day even
            // when loading fails.
            _lblDate.Text = Persian.DayName(_day) + "  " + Persian.Date(_day);
            try
            {
                List<PosInvoiceSummary> list = _service.ListInvoices(_day);
                _grid.SetTiles(list.Select(i => new Controls.Tile
                {
                    Title = "فاکتور " + Persian.Number(i.DocumentNumber) + "   -   " + Persian.TableText(i.TableNumber),
                    SubTitle = Persian.Time(i.DateTime) + "   •   " + Persian.Quantity(i.ItemCount) + " قلم   •   "
                               + Persian.Money(i.Total) + " " + _currencyUnit,
                    IconText = Persian.Number(i.DocumentNumber),
                    Color = PosTheme.PaletteColor(i.InvoiceId),
                    Tag = i
                }).ToArray());

                // Left blank when there are no invoices, so only the grid's empty text is shown;
                // otherwise it shows the count and the sum of Total.
                _lblSummary.Text = list.Count == 0
                    ? ""
                    : Persian.Number(list.Count) + " فاکتور   •   جمع: "
                      + Persian.Money(list.Sum(i => i.Total)) + " " + _currencyUnit;
            }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                _grid.SetTiles(new Controls.Tile[0]);
                _lblSummary.Text = "خطا در خواندن فاکتورها: " + ex.Message;
            }
        }
    }
}
