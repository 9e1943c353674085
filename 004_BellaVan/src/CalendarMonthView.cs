/*
 * Renders and drives an interactive month grid for three calendar kinds, converting every date
 * through IranCalendar and taking events from IranCalendarEvents. Each navigation path
 * (ShiftMonth, ShowMonth, SelectDate, GoToday and the Mode setter) ends in LoadMonth. LoadMonth
 * fixes the shown month, the grid start, the row count and a per-cell event cache, then calls
 * LayoutParts to recompute every rectangle and size-dependent font before repainting. Painting and
 * hit testing share those rectangles. HitTest turns a point into a string key such as "cell12" or
 * "mode1"; OnMouseMove keeps it as the hover state the Paint methods read, and the mouse handlers
 * parse it back into an index. Notes arrive through SetNotes and leave as NoteRequested events,
 * while the owner-drawn tooltip is rebuilt by UpdateTip only when the hovered cell or grid start
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    // Month view drawn on one flat white page, styled off PageUi.
    //
    // Beyond the classic month grid:
    //   - the current day is emphasised (blue chip),
    //   - the other two calendars for the same day are shown small in the
    //     bottom corners of each cell,
    //   - weekday headers are localised labels, Fridays shown red,
    //   - the month title shows the other calendars' month ranges,
    //   - each cell's tooltip lists the day in all three calendars plus events
    //     and notes.
    internal sealed class CalendarMonthView : Control
    {
        /// <summary>
        /// Raised after the selection moves to a different date; when that date lies outside the
        /// shown month, MonthChanged fires first because SelectDate loads the new month before
        /// raising this.
        /// </summary>
        public event EventHandler SelectedChanged;
        /// <summary>
        /// Raised whenever a month is loaded through ShowMonth, and through ShowMonthOf when it is
        /// asked to raise; the constructor's initial load raises nothing.
        /// </summary>
        public event EventHandler MonthChanged;
        /// <summary>
        /// Raised after Mode changes, once the month holding the selection has been reloaded in the
        /// new calendar.
        /// </summary>
        public event EventHandler ModeChanged;
        /// <summary>
        /// Raised by a left click on the converter button; the control does nothing else with that
        /// click.
        /// </summary>
        public event EventHandler ConverterRequested;

        // note request for a day cell (double click / context menu)
        public event EventHandler<DateEventArgs> NoteRequested;

        /// <summary>
        /// Holiday colour, shared by the last weekday header column, holiday day numbers and
        /// today's chip when today is a holiday.
        /// </summary>
        public static readonly Color Red = Color.FromArgb(220, 38, 38);
        public static readonly Color RedSoft = Color.FromArgb(254, 242, 242);
        private static readonly Color RedHover = Color.FromArgb(254, 226, 226);
        private static readonly Color Hover = Color.FromArgb(241, 245, 249);
        /// <summary>
        /// Text colours for the neighbouring-month days that pad the grid; FadedRed is their
        /// holiday variant.
        /// </summary>
        private static readonly Color Faded = Color.FromArgb(203, 213, 225);
        private static readonly Color FadedRed = Color.FromArgb(252, 165, 165);

        // days with open notes are marked in amber
        private static readonly List<CalendarNote> noNotes = new List<CalendarNote>();
        /// <summary>
        /// Marker colour for a day that has at least one note not yet done; days whose notes are
        /// all done get a grey marker instead.
        /// </summary>
        public static readonly Color NoteAmber = Color.FromArgb(245, 158, 11);

        /// <summary>
        /// Single-line text centred both ways, used for day numbers and button labels.
        /// </summary>
        private const TextFormatFlags Center = TextFormatFlags.HorizontalCenter
            | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
            | TextFormatFlags.NoPadding;
        /// <summary>
        /// Right-aligned, right-to-left single line that ends in an ellipsis when it does not fit;
        /// used for the title pieces.
        /// </summary>
        private const TextFormatFlags RightText = TextFormatFlags.Right
            | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine
            | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
            | TextFormatFlags.NoPadding;
        private const TextFormatFlags TipFlags = TextFormatFlags.Right
            | TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak
            | TextFormatFlags.NoPadding;

        /// <summary>
        /// Active calendar; every year, month and day number the grid shows is expressed in it.
        /// </summary>
        private CalendarKind mode;
        /// <summary>
        /// Grid rows in use, set by LoadMonth and read by layout, painting and hit testing. For a
        /// lead of 0 to 6 days and months of 28 to 31 days this is 4 to 6.
        /// </summary>
        private int rows = 6;
        /// <summary>
        /// Year and month of the shown month, in the active calendar's numbering.
        /// </summary>
        private int viewYear;
        private int viewMonth;
        private DateTime gridStart;            // first grid cell (Saturday)
        private DateTime monthFirst;           // first day of the shown month
        /// <summary>
        /// The range monthFirst to monthLast decides which grid cells count as shown and which are
        /// padding.
        /// </summary>
        private DateTime monthLast;
        /// <summary>
        /// Compared with grid dates by equality in PaintCell and OnPaint, so a value carrying a
        /// time of day would match no cell.
        /// </summary>
        private DateTime selected = DateTime.Today;
        /// <summary>
        /// Day drawn as the filled chip; after construction only GoToday and RefreshToday move it.
        /// </summary>
        private DateTime today = DateTime.Today;

        // day notes, keyed by date
        private Dictionary<DateTime, List<CalendarNote>> notes =
            new Dictionary<DateTime, List<CalendarNote>>();

        // events of the grid, resolved for the shown month only
        private readonly Dictionary<DateTime, List<DayEvent>> events =
            new Dictionary<DateTime, List<DayEvent>>();

        /// <summary>
        /// Hit and paint rectangles from LayoutParts; they hold until the next resize, font change
        /// or month load.
        /// </summary>
        private Rectangle titleRect, prevRect, nextRect, todayRect, convRect;
        /// <summary>
        /// Mode picker segments, index 0 at the right; ModeAt maps an index to its calendar.
        /// </summary>
        private readonly Rectangle[] modeRects = new Rectangle[3];
        /// <summary>
        /// One rectangle per possible cell, six rows of seven, filled row by row; rows past the
        /// current row count are Rectangle.Empty.
        /// </summary>
        private readonly Rectangle[] cellRects = new Rectangle[6 * 7];
        private Rectangle headRect;
        /// <summary>
        /// Hover key from HitTest, such as "prev", "title", "mode2" or "cell17", or null; the paint
        /// methods compare against it to choose hover colours.
        /// </summary>
        private string hot;
        /// <summary>
        /// Key of the cell whose tooltip text is armed, made of the hover key and the grid start
        /// ticks; null means no cell tooltip.
        /// </summary>
        private string tipFor;

        /// <summary>
        /// Fonts owned by the control, created in LayoutParts and released in DisposeFonts; the
        /// Latin variants serve Gregorian and Hijri text.
        /// </summary>
        private Font fTitle, fSub, fHead, fButton, fMain, fCorner;
        private Font fTitleLatin, fSubLatin, fMainLatin, fCornerLatin;
        /// <summary>
        /// Pixel sizes the current digit and corner fonts were made for; 0 forces them to be
        /// recreated.
        /// </summary>
        private float mainPx, cornerPx;
        private readonly ToolTip tip;
        /// <summary>
        /// Widest text width in pixels a tooltip line may take before it wraps.
        /// </summary>
        private const int TipWidth = 420;
        /// <summary>
        /// Lines of the current tooltip, each paired with whether it uses the Latin font; UpdateTip
        /// fills it and Tip_Popup and Tip_Draw read it.
        /// </summary>
        private readonly List<KeyValuePair<string, bool>> tipLines =
            new List<KeyValuePair<string, bool>>();            // text + latin-digits?

        /// <summary>
        /// Sets up double-buffered user painting, keyboard focus and right-to-left text, then loads
        /// today's month without raising MonthChanged; that load also creates the fonts through
        /// LayoutParts.
        /// </summary>
        public CalendarMonthView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable
                | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = System.Drawing.Color.White;
            TabStop = true;
            // The grid's right-to-left column order is computed by hand in LayoutParts, not
            // produced by this property.
            RightToLeft = RightToLeft.Yes;
            // Delays are in milliseconds; owner drawing sends sizing to Tip_Popup and painting to
            // Tip_Draw.
            tip = new ToolTip { OwnerDraw = true, InitialDelay = 450,
                ReshowDelay = 150, AutoPopDelay = 15000 };
            tip.Popup += Tip_Popup;
            tip.Draw += Tip_Draw;
            ShowMonthOf(today, false);
        }

        // grid span shown by this control
        public DateTime GridFirst { get { return gridStart; } }
        /// <summary>
        /// Last grid date, rows * 7 - 1 days after GridFirst; with 5 rows that is 34 days after it.
        /// </summary>
        public DateTime GridLast { get { return gridStart.AddDays(rows * 7 - 1); } }

        /// <summary>
        /// Stores the caller's dictionary itself rather than a copy, with null treated as no notes.
        /// Clearing tipFor drops the remembered tooltip key so the next UpdateTip call rebuilds the
        /// lines with the new notes.
        /// </summary>
        public void SetNotes(Dictionary<DateTime, List<CalendarNote>> dayNotes)
        {
            notes = dayNotes != null ? dayNotes
                : new Dictionary<DateTime, List<CalendarNote>>();
            tipFor = null;
            Invalidate();
        }

        /// <summary>
        /// Looks up by the date part only; a date without notes gets the shared empty list rather
        /// than null, so callers can iterate without a check.
        /// </summary>
        public List<CalendarNote> NotesOf(DateTime d)
        {
            List<CalendarNote> n;
            return notes.TryGetValue(d.Date, out n) ? n : noNotes;
        }

        /// <summary>
        /// Assigning the current value does nothing. A new value reloads the month containing the
        /// selected date in the new calendar, raising MonthChanged and then ModeChanged.
        /// </summary>
        public CalendarKind Mode
        {
            get { return mode; }
            set
            {
                if (mode == value) return;
                mode = value;
                ShowMonthOf(selected, true);
                if (ModeChanged != null) ModeChanged(this, EventArgs.Empty);
            }
        }

        public DateTime Selected { get { return selected; } }
        public DateTime Today { get { return today; } }
        public DateTime MonthFirst { get { return monthFirst; } }
        public DateTime MonthLast { get { return monthLast; } }
        public int ViewYear { get { return viewYear; } }
        public int ViewMonth { get { return viewMonth; } }
        /// <summary>
        /// Converter rectangle from the last layout; a width below 60 means the button is neither
        /// drawn nor clickable.
        /// </summary>
        public Rectangle ConverterButtonBounds { get { return convRect; } }

        /// <summary>
        /// Answers grid dates from the cache LoadMonth built and any other date straight from
        /// IranCalendarEvents.On, so dates outside the grid work too.
        /// </summary>
        public List<DayEvent> EventsOf(DateTime d)
        {
            List<DayEvent> list;
            return events.TryGetValue(d.Date, out list) ? list : IranCalendarEvents.On(d);
        }

        // every event of the shown month, date order
        public List<DayEvent> MonthEvents()
        {
            // Every date of the shown month lies inside the grid, so each lookup here comes from
            // the cache.
            List<DayEvent> all = new List<DayEvent>();
            for (DateTime d = monthFirst; d <= monthLast; d = d.AddDays(1))
                all.AddRange(EventsOf(d));
            return all;
        }

        /// <summary>
        /// A date is a holiday when it is a Friday or when any of its events is flagged as one;
        /// PaintCell uses this for the red styling.
        /// </summary>
        public bool IsHoliday(DateTime d)
        {
            if (d.DayOfWeek == DayOfWeek.Friday) return true;
            foreach (DayEvent e in EventsOf(d))
                if (e.Holiday) return true;
            return false;
        }

        public void SelectDate(DateTime d)
        {
            // Clamps into the supported range and records whether the date really changed. Another
            // month is loaded only when the date falls outside the shown one, as when a padding
            // cell is clicked or an arrow key steps past the month's edge.
            d = IranCalendar.Clamp(d);
            bool changed = d != selected;
            selected = d;
            if (d < monthFirst || d > monthLast) ShowMonthOf(d, true);
            else Invalidate();
            if (changed && SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
        }

        public void GoToday()
        {
            // Today is read again first so a day change since the last call is picked up; once its
            // month is loaded, SelectDate finds the date inside it and only repaints.
            today = DateTime.Today;
            if (today < monthFirst || today > monthLast) ShowMonthOf(today, true);
            SelectDate(today);
            Invalidate();
        }

        // keeps the outlined "current day" in sync when the month is left open
        // across midnight; the shown month and the selection stay untouched
        public void RefreshToday()
        {
            today = DateTime.Today;
            Invalidate();
        }

        /// <summary>
        /// Steps in the active calendar's months through IranCalendar.AddMonths; PageUp, PageDown,
        /// the wheel, the arrow buttons and the title menu's year items all use it.
        /// </summary>
        public void ShiftMonth(int count)
        {
            int y = viewYear, m = viewMonth;
            IranCalendar.AddMonths(ref y, ref m, count);
            ShowMonth(y, m);
        }

        /// <summary>
        /// Loads a month given in the active calendar. A month with no valid first day, or one
        /// whose first day lies outside MinDate to MaxDate, is ignored without an event, so
        /// navigation stops at the ends of the range.
        /// </summary>
        public void ShowMonth(int year, int month)
        {
            DateTime first;
            if (!IranCalendar.TryTo(mode, year, month, 1, out first)
                || first < IranCalendar.MinDate || first > IranCalendar.MaxDate) return;
            LoadMonth(year, month, first);
            if (MonthChanged != null) MonthChanged(this, EventArgs.Empty);
        }

        private void ShowMonthOf(DateTime d, bool raise)
        {
            // Converts the date into the active calendar and loads the month containing it,
            // starting from its day 1.
            CalDate c = IranCalendar.From(d, mode);
            LoadMonth(c.Year, c.Month, IranCalendar.To(mode, c.Year, c.Month, 1));
            if (raise && MonthChanged != null) MonthChanged(this, EventArgs.Empty);
        }

        private void LoadMonth(int year, int month, DateTime first)
        {
            // The only place the shown month changes: sets the month bounds, backs gridStart up by
            // the first day's week index and sizes the grid in whole weeks.
            viewYear = year;
            viewMonth = month;
            monthFirst = first;
            monthLast = first.AddDays(IranCalendar.DaysInMonth(mode, year, month) - 1);
            int lead = IranCalendar.WeekIndex(first);
            gridStart = first.AddDays(-lead);
            // Lead days plus month days, rounded up to whole weeks: a lead of 5 with 31 days gives
            // (5 + 31 + 6) / 7 = 6 rows, a lead of 0 with 30 days gives 36 / 7 = 5.
            rows = (lead + (monthLast - monthFirst).Days + 1 + 6) / 7;
            // The cache is rebuilt for every grid cell, padding days included, so painting and
            // tooltips read visible dates from it.
            events.Clear();
            for (int i = 0; i < rows * 7; i++)
            {
                DateTime d = gridStart.AddDays(i);
                events[d] = IranCalendarEvents.On(d);
            }
            // Hover is cleared because the cell under the pointer now holds another date; layout
            // runs again because the row count may have changed.
            hot = null;
            LayoutParts();
            Invalidate();
        }

        // ------------------------------------------------------------ layout

        protected override void OnFontChanged(EventArgs e)
        {
            // Disposing first leaves every font null, so LayoutParts rebuilds the whole set from
            // the new family.
            base.OnFontChanged(e);
            DisposeFonts();
            LayoutParts();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A resize moves every rectangle and may change the digit and corner font sizes.
            LayoutParts();
        }

        private void DisposeFonts()
        {
            // Resetting fonts to null and pixel sizes to 0 makes LayoutParts recreate all of them
            // on its next call.
            foreach (Font f in new[] { fTitle, fSub, fHead, fButton, fMain, fCorner,
                fTitleLatin, fSubLatin, fMainLatin, fCornerLatin })
                if (f != null) f.Dispose();
            fTitle = fSub = fHead = fButton = fMain = fCorner = null;
            fTitleLatin = fSubLatin = fMainLatin = fCornerLatin = null;
            mainPx = cornerPx = 0;
        }

        private Font Make(float points, FontStyle style)
        {
            // Point-size font in the control's family, with the same character set argument as the
            // grid digit fonts.
            return new Font(Font.FontFamily, points, style, GraphicsUnit.Point, 178);
        }

        // the Persian calendar uses the control's font family, the others
        // a Latin-script font
        private Font MainFont(CalendarKind kind)
        {
            return kind == CalendarKind.Persian ? fMain : fMainLatin;
        }

        private Font CornerFont(CalendarKind kind)
        {
            return kind == CalendarKind.Persian ? fCorner : fCornerLatin;
        }

        // the title line holds the active calendar's month and year
        private Font TitleFont()
        {
            return mode == CalendarKind.Persian ? fTitle : fTitleLatin;
        }

        private Font SubFont(CalendarKind kind)
        {
            return kind == CalendarKind.Persian ? fSub : fSubLatin;
        }

        private void LayoutParts()
        {
            // Title, subtitle, header and button fonts depend only on the family, so they are
            // built once and survive resizes until DisposeFonts clears them.
            if (fTitle == null)
            {
                // Persian fonts follow the control's font family; the Latin
                // variants use Segoe UI
                fTitle = Make(16, FontStyle.Bold);
                fSub = Make(9, FontStyle.Regular);
                fHead = Make(9.5f, FontStyle.Bold);
                fButton = Make(9.5f, FontStyle.Bold);
                fTitleLatin = new Font("Segoe UI", 16, FontStyle.Bold, GraphicsUnit.Point);
                fSubLatin = new Font("Segoe UI", 9, FontStyle.Regular, GraphicsUnit.Point);
            }
            // With an 800-pixel-wide client the top line puts next at 18 to 56, today at 62 to 136
            // and prev at 142 to 180, and the title gets 588 pixels starting at 194.
            int W = ClientSize.Width, H = ClientSize.Height;
            // navigation buttons on the left, the title filling the rest of the line
            nextRect = new Rectangle(18, 18, 38, 38);
            todayRect = new Rectangle(nextRect.Right + 6, 18, 74, 38);
            prevRect = new Rectangle(todayRect.Right + 6, 18, 38, 38);
            titleRect = new Rectangle(prevRect.Right + 14, 10,
                Math.Max(40, W - 18 - prevRect.Right - 14), 56);

            // right-aligned mode picker; the converter button sits left of it
            for (int i = 0; i < 3; i++)
                modeRects[i] = new Rectangle(W - 18 - (i + 1) * 78, 72, 78, 34);
            // At that width the mode segments start at 704, 626 and 548, so the converter gets
            // min(132, 548 - 18 - 12 = 518) = 132 pixels; on a narrow control its width can fall
            // to 0.
            convRect = new Rectangle(18, 72, Math.Min(132, Math.Max(0,
                modeRects[2].X - 18 - 12)), 34);

            // The weekday header runs across the full grid width below the mode line.
            headRect = new Rectangle(18, 120, W - 36, 30);
            int top = headRect.Bottom + 6;
            int gridWidth = W - 36;
            // Grid height never drops below 20 pixels per row, so a tiny or zero-size client still
            // yields positive cell sizes.
            int gridHeight = Math.Max(rows * 20, H - top - 18);
            // Seven columns share the width with six 6-pixel gaps; at 800 wide that is (764 - 36)
            // / 7 = 104 pixels per column.
            int colW = Math.Max(10, (gridWidth - 6 * 6) / 7);
            // A 600-pixel-high client gives top 156, grid height 426 and (426 - 30) / 6 = 66
            // pixels per row for six rows.
            int rowH = Math.Max(10, (gridHeight - (rows - 1) * 6) / rows);
            int right = W - 18;
            for (int i = 0; i < cellRects.Length; i++)
            {
                int r = i / 7, c = i % 7;   // columns run right to left
                // Column 0 sits at the right edge, so cell 0 is the rightmost of the first row; at
                // 800 wide its X is 782 - 104 = 678.
                cellRects[i] = r < rows
                    ? new Rectangle(right - (c + 1) * colW - c * 6,
                        top + r * (rowH + 6), colW, rowH)
                    : Rectangle.Empty;
            }

            // digit and corner font sizes follow the cell size
            float main = Math.Max(13, Math.Min(28, Math.Min(rowH * 0.36f, colW * 0.30f)));
            // Digits are 36% of the row height or 30% of the column width, whichever is smaller,
            // held between 13 and 28 pixels; 66 by 104 cells give min(23.76, 31.2) = 23.76.
            // Corners use half those ratios within 9 to 13, here 11.88.
            float corner = Math.Max(9, Math.Min(13, Math.Min(rowH * 0.18f, colW * 0.15f)));
            // Fonts are recreated only when the size moves by more than half a pixel, so small
            // resizes reuse them; Latin digits are made 8% smaller than the Persian ones.
            if (Math.Abs(main - mainPx) > 0.5f || fMain == null)
            {
                if (fMain != null) fMain.Dispose();
                if (fMainLatin != null) fMainLatin.Dispose();
                fMain = new Font(Font.FontFamily, main, FontStyle.Bold, GraphicsUnit.Pixel, 178);
                fMainLatin = new Font("Segoe UI", main * 0.92f, FontStyle.Bold, GraphicsUnit.Pixel);
                mainPx = main;
            }
            if (Math.Abs(corner - cornerPx) > 0.5f || fCorner == null)
            {
                if (fCorner != null) fCorner.Dispose();
                if (fCornerLatin != null) fCornerLatin.Dispose();
                fCorner = new Font(Font.FontFamily, corner, FontStyle.Regular, GraphicsUnit.Pixel, 178);
                fCornerLatin = new Font("Segoe UI", corner, FontStyle.Regular, GraphicsUnit.Pixel);
                cornerPx = corner;
            }
            Invalidate();
        }

        // ------------------------------------------------------------ paint

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn from the rectangles LayoutParts stored; painting never changes
            // layout.
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            PaintTitle(g);
            PaintNavButton(g, prevRect, "prev", false);
            PaintNavButton(g, nextRect, "next", true);
            PaintTodayButton(g);
            PaintModes(g);
            PaintConverterButton(g);
            PaintWeekHeader(g);

            // Only the rows in use are painted; the remaining rectangles are empty.
            int cells = rows * 7;
            for (int i = 0; i < cells; i++) PaintCell(g, i);

            if (Focused && ShowFocusCues)
            {
                // The selected cell is found by its day offset from gridStart; a selection outside
                // the grid gets no focus outline.
                int i = (int)(selected - gridStart).TotalDays;
                if (i >= 0 && i < cells)
                {
                    Rectangle r = cellRects[i];
                    r.Inflate(3, 3);
                    using (Pen p = new Pen(PageUi.Blue) { DashStyle = DashStyle.Dot })
                    using (GraphicsPath gp = PageUi.Round(r, 12))
                        g.DrawPath(p, gp);
                }
            }
        }

        private void PaintTitle(Graphics g)
        {
            // The hover fill covers the whole title rectangle, though HitTest reports "title" only
            // over the right part where the text sits.
            Rectangle r = titleRect;
            if (hot == "title")
                using (GraphicsPath gp = PageUi.Round(new Rectangle(r.X, r.Y + 2, r.Width, r.Height - 4), 10))
                using (SolidBrush b = new SolidBrush(Hover)) g.FillPath(b, gp);

            // active calendar's month on the first line; the other calendars'
            // month ranges on a smaller line under it
            Rectangle row0 = new Rectangle(r.X + 6, r.Y + 4, r.Width - 16, 30);
            TextRenderer.DrawText(g, TitleText(), TitleFont(), row0,
                PageUi.Ink, RightText);
            // The second line is built leftwards: each DrawPiece call returns the next right edge,
            // and a faded bar separates the two other calendars' ranges.
            int right = r.Right - 10;
            Rectangle row1 = new Rectangle(r.X + 6, r.Y + 34, r.Width - 16, 20);
            bool first = true;
            foreach (CalendarKind k in new[] { CalendarKind.Persian,
                CalendarKind.Hijri, CalendarKind.Gregorian })
            {
                if (k == mode) continue;
                if (!first) right = DrawPiece(g, "|", fSub, right, row1, Faded, 14);
                right = DrawPiece(g, MonthRange(k), SubFont(k), right, row1, PageUi.Muted, 0);
                first = false;
            }
        }

        // month name and number, the year, and a drop-down marker
        private string TitleText()
        {
            // Month name with its number, then the year, in the active calendar's digits;
            // TitleWidth measures this same string for the title's hit area.
            string two = NameWithNumber(mode, viewMonth) + " "
                + IranCalendar.Digits(mode, viewYear);
            return (mode == CalendarKind.Gregorian ? IranCalendar.Ltr(two) : two) + "  ▾";
        }

        // one piece of the title right-aligned ending at `right`; returns the
        // right edge for the next piece
        private static int DrawPiece(Graphics g, string text, Font font, int right,
            Rectangle row, System.Drawing.Color color, int margin)
        {
            // Measures the text on one line and clamps its left edge to the row start. Example:
            // right 770, width 100 and margin 0 draw from 670 to 770 and return 664; a 4-pixel
            // separator with margin 14 then draws from 646 to 650 and returns 626. Nothing is
            // drawn once right minus margin reaches the row start.
            int width = TextRenderer.MeasureText(g, text, font, new Size(2000, 40),
                TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;
            int left = Math.Max(row.X, right - margin - width);
            if (right - margin > row.X)
                TextRenderer.DrawText(g, text, font, new Rectangle(left, row.Y,
                    right - margin - left, row.Height), color, RightText);
            return left - margin - 6;
        }

        private string MonthRange(CalendarKind kind)
        {
            // The shown month's first and last days, converted into the other calendar, choose the
            // wording: one month, two months in one year, or two months across a year boundary
            // with both years.
            CalDate first = IranCalendar.From(monthFirst, kind), last = IranCalendar.From(monthLast, kind);
            string a = NameWithNumber(kind, first.Month), b = NameWithNumber(kind, last.Month);
            string text;
            if (first.Month == last.Month && first.Year == last.Year)
                text = a + " " + IranCalendar.Digits(kind, first.Year);
            else if (first.Year == last.Year)
                text = a + " – " + b + " " + IranCalendar.Digits(kind, last.Year);
            else
                text = a + " " + IranCalendar.Digits(kind, first.Year) + " – "
                    + b + " " + IranCalendar.Digits(kind, last.Year);
            // Gregorian text is kept left-to-right
            return kind == CalendarKind.Gregorian ? IranCalendar.Ltr(text) : text;
        }

        private static string NameWithNumber(CalendarKind kind, int month)
        {
            // Month name followed by its number in parentheses, in the given calendar's digits.
            return IranCalendar.MonthName(kind, month) + " (" + IranCalendar.Digits(kind, month) + ")";
        }

        private void PaintNavButton(Graphics g, Rectangle r, string key, bool pointLeft)
        {
            // Hover swaps the fill, border and chevron to the blue variants.
            bool h = hot == key;
            using (GraphicsPath gp = PageUi.Round(r, 10))
            {
                using (SolidBrush b = new SolidBrush(h ? PageUi.BlueSoft : System.Drawing.Color.White))
                    g.FillPath(b, gp);
                using (Pen p = new Pen(h ? System.Drawing.Color.FromArgb(147, 197, 253) : PageUi.Line))
                    g.DrawPath(p, gp);
            }
            // chevron drawn as a rounded polyline
            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            // The sign of dx flips the chevron: with pointLeft the middle point lies 3 pixels left
            // of the ends, so the tip faces left. nextRect is drawn that way and sits leftmost,
            // matching columns that advance right to left.
            int dx = pointLeft ? 3 : -3;
            using (Pen p = new Pen(h ? PageUi.BlueHot : PageUi.Ink, 2.2f)
                { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
                g.DrawLines(p, new[] { new Point(cx + dx, cy - 6), new Point(cx - dx, cy),
                    new Point(cx + dx, cy + 6) });
        }

        private void PaintTodayButton(Graphics g)
        {
            // Hover darkens the filled blue button; the label is white, centred and right-to-left.
            bool h = hot == "today";
            using (GraphicsPath gp = PageUi.Round(todayRect, 10))
            using (SolidBrush b = new SolidBrush(h ? PageUi.BlueHot : PageUi.Blue))
                g.FillPath(b, gp);
            TextRenderer.DrawText(g, "امروز", fButton, todayRect,
                System.Drawing.Color.White, Center | TextFormatFlags.RightToLeft);
        }

        // one pill split three ways; the active segment is raised in white
        private void PaintModes(Graphics g)
        {
            // One rounded background spans from segment 0 to segment 2, which with the fixed
            // 78-pixel segments covers all three.
            using (GraphicsPath p = PageUi.Round(Rectangle.Union(modeRects[0], modeRects[2]), 10))
            using (SolidBrush b = new SolidBrush(Hover))
                g.FillPath(b, p);
            for (int i = 0; i < 3; i++)
            {
                Rectangle r = modeRects[i];
                bool active = ModeAt(i) == mode;
                if (active)
                {
                    // The active segment is inset 3 pixels; a translucent copy offset 1 pixel down
                    // is filled first as a shadow under the white face.
                    Rectangle seg = new Rectangle(r.X + 3, r.Y + 3, r.Width - 6, r.Height - 6);
                    using (GraphicsPath sh = PageUi.Round(new Rectangle(
                        seg.X, seg.Y + 1, seg.Width, seg.Height), 8))
                    using (SolidBrush b = new SolidBrush(System.Drawing.Color.FromArgb(22, 15, 23, 42)))
                        g.FillPath(b, sh);
                    using (GraphicsPath gp = PageUi.Round(seg, 8))
                    using (SolidBrush b = new SolidBrush(System.Drawing.Color.White))
                        g.FillPath(b, gp);
                }
                System.Drawing.Color color = active ? PageUi.Blue
                    : hot == "mode" + i ? PageUi.Ink : PageUi.Muted;
                // Labels come from KindNames indexed by the enum value, so that array must follow
                // the enum's order.
                TextRenderer.DrawText(g, IranCalendar.KindNames[(int)ModeAt(i)], fButton, r, color,
                    Center | TextFormatFlags.RightToLeft);
            }
        }

        // segment index to calendar; segment 0 is the rightmost
        private static CalendarKind ModeAt(int i)
        {
            // Any index other than 0 or 1 maps to Gregorian.
            switch (i)
            {
                case 0: return CalendarKind.Persian;
                case 1: return CalendarKind.Hijri;
                default: return CalendarKind.Gregorian;
            }
        }

        // hidden when the strip is too narrow; narrower buttons drop the glyph
        // rather than clipping it
        private void PaintConverterButton(Graphics g)
        {
            // HitTest applies the same 60-pixel threshold, so a hidden button cannot be clicked.
            if (convRect.Width < 60) return;
            bool hv = hot == "conv";
            using (GraphicsPath gp = PageUi.Round(convRect, 10))
            using (SolidBrush b = new SolidBrush(hv ? System.Drawing.Color.FromArgb(191, 219, 254)
                : PageUi.BlueSoft))
                g.FillPath(b, gp);
            Rectangle textRect = convRect;
            // The glyph needs both the icon font and at least 110 pixels; the text then ends 32
            // pixels before the right edge, 4 pixels left of the 16-pixel glyph placed 12 pixels
            // in.
            if (PageUi.HasIconFont && convRect.Width >= 110)
            {
                PageUi.DrawGlyph(g, '\uE8AB'.ToString(), PageUi.BlueHot,
                    new Rectangle(convRect.Right - 12 - 16, convRect.Y + (convRect.Height - 16) / 2, 16, 16),
                    14f);
                textRect = new Rectangle(convRect.X + 6, convRect.Y, convRect.Width - 12 - 16 - 10,
                    convRect.Height);
            }
            TextRenderer.DrawText(g, "تبدیل تاریخ", fButton, textRect,
                PageUi.BlueHot, Center | TextFormatFlags.RightToLeft);
        }

        private void PaintWeekHeader(Graphics g)
        {
            using (GraphicsPath gp = PageUi.Round(headRect, 8))
            using (SolidBrush b = new SolidBrush(System.Drawing.Color.FromArgb(248, 250, 252)))
                g.FillPath(b, gp);
            // narrow cells use the short day names
            bool tight = cellRects[0].Width < 74;
            // Header labels reuse the first row's cell rectangles as columns, so they stay aligned
            // with the grid; index 6, the leftmost column, is drawn in Red.
            for (int i = 0; i < 7; i++)
            {
                Rectangle r = cellRects[i];
                Rectangle head = new Rectangle(r.X, headRect.Y, r.Width, headRect.Height);
                string name = tight ? IranCalendar.WeekDaysShort[i] : IranCalendar.WeekDays[i];
                TextRenderer.DrawText(g, name, fHead, head,
                    i == 6 ? Red : PageUi.Muted, Center | TextFormatFlags.RightToLeft);
            }
        }

        private void PaintCell(Graphics g, int i)
        {
            // Cells under 4 pixels in either direction are skipped, which also skips the empty
            // rectangles.
            Rectangle r = cellRects[i];
            if (r.Width < 4 || r.Height < 4) return;
            DateTime d = gridStart.AddDays(i);
            // Tells days of the shown month apart from padding days of the neighbouring months.
            bool shown = d >= monthFirst && d <= monthLast;
            bool isToday = d == today;
            bool isSel = d == selected;
            bool isHot = hot == "cell" + i;
            bool holiday = IsHoliday(d);

            // neighbour days are light text with only a hover fill
            System.Collections.Generic.List<DayEvent> evs = EventsOf(d);

            System.Drawing.Color fill = System.Drawing.Color.Empty, border = System.Drawing.Color.Empty;
            System.Drawing.Color main = holiday ? Red : PageUi.Ink, mute = PageUi.Muted;
            // Padding days get faded text and a fill only on hover; today gets a solid chip, red
            // on holidays, with white digits; other shown days get a pale fill and border,
            // red-tinted on holidays and darker on hover. The selection adds a 2-pixel blue border
            // on every cell but today's.
            if (!shown)
            {
                main = holiday ? FadedRed : Faded;
                mute = Faded;
                if (isHot) fill = Hover;
            }
            else if (isToday)
            {
                fill = holiday ? Red : PageUi.Blue;
                main = System.Drawing.Color.White;
                mute = System.Drawing.Color.FromArgb(219, 234, 254);
            }
            else
            {
                fill = holiday ? (isHot ? RedHover : RedSoft)
                    : isHot ? Hover : System.Drawing.Color.FromArgb(250, 251, 253);
                border = holiday ? System.Drawing.Color.FromArgb(254, 226, 226)
                    : System.Drawing.Color.FromArgb(238, 242, 247);
            }
            if (isSel && !isToday) border = PageUi.Blue;

            using (GraphicsPath gp = PageUi.Round(r, 10))
            {
                if (!fill.IsEmpty)
                    using (SolidBrush b = new SolidBrush(fill)) g.FillPath(b, gp);
                if (!border.IsEmpty)
                    using (Pen p = new Pen(border, isSel && !isToday ? 2f : 1f))
                        g.DrawPath(p, gp);
            }

            // the active calendar's day number is centred above the corner row
            CalDate cal = IranCalendar.From(d, mode);
            // The corner row is the corner font height plus 4; the digit area takes the rest of
            // the cell but never less than the digit font height, so in short cells it can reach
            // into the corner row.
            int corner = fCorner.Height + 4;
            Rectangle digitRect = new Rectangle(r.X, r.Y + 2,
                r.Width, Math.Max(fMain.Height, r.Height - corner));
            TextRenderer.DrawText(g, IranCalendar.Digits(mode, cal.Day),
                MainFont(mode), digitRect, main, Center);

            // the other two calendars' days sit small in the bottom corners
            // when the cell has room for them
            CalendarKind right, left;
            OtherKinds(out right, out left);
            // Corner digits need a cell at least as tall as the digit font plus the corner row
            // minus 2, and 44 pixels wide; both share one rectangle, one right-aligned and one
            // left-aligned.
            if (r.Height >= fMain.Height + corner - 2 && r.Width >= 44)
            {
                Rectangle seg = new Rectangle(r.X + 7, r.Bottom - corner - 3, r.Width - 14, corner);
                TextRenderer.DrawText(g, IranCalendar.Digits(right, IranCalendar.From(d, right).Day),
                    CornerFont(right), seg, mute,
                    TextFormatFlags.Bottom | TextFormatFlags.Right | TextFormatFlags.SingleLine
                    | TextFormatFlags.NoPadding);
                TextRenderer.DrawText(g, IranCalendar.Digits(left, IranCalendar.From(d, left).Day),
                    CornerFont(left), seg, mute,
                    TextFormatFlags.Bottom | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            }

            // small dot when the day has events that are not holidays
            bool dot = false;
            foreach (DayEvent e in evs) if (!e.Holiday) { dot = true; break; }
            // The event dot appears only on shown days, at the top right; a day whose events are
            // all holidays gets no dot.
            if (dot && shown)
                using (SolidBrush b = new SolidBrush(isToday ? System.Drawing.Color.White
                    : holiday ? Red : PageUi.Blue))
                    g.FillEllipse(b, r.Right - 13, r.Y + 8, 6, 6);

            // days with notes get a small note marker, amber while any note is open
            List<CalendarNote> dayNotes = NotesOf(d);
            // Padding days still get the marker at alpha 120 of 255; the three white strokes stand
            // for lines of text, the last one shorter.
            if (dayNotes.Count > 0)
            {
                bool open = false;
                foreach (CalendarNote n in dayNotes) if (!n.IsDone) { open = true; break; }
                Rectangle clip = new Rectangle(r.X + 7, r.Y + 7, 11, 13);
                System.Drawing.Color bg = open ? NoteAmber : System.Drawing.Color.FromArgb(148, 163, 184);
                if (!shown) bg = System.Drawing.Color.FromArgb(120, bg);
                using (GraphicsPath c = PageUi.Round(clip, 2))
                using (SolidBrush b = new SolidBrush(bg))
                    g.FillPath(b, c);
                using (Pen p = new Pen(System.Drawing.Color.FromArgb(200, 255, 255, 255), 1f))
                {
                    g.DrawLine(p, clip.X + 3, clip.Y + 4, clip.Right - 3, clip.Y + 4);
                    g.DrawLine(p, clip.X + 3, clip.Y + 7, clip.Right - 3, clip.Y + 7);
                    g.DrawLine(p, clip.X + 3, clip.Y + 10, clip.Right - 5, clip.Y + 10);
                }
            }
        }

        // the calendars shown in the right and left corners of a cell
        private void OtherKinds(out CalendarKind right, out CalendarKind left)
        {
            // Hijri mode falls to the default branch: Persian on the right, Gregorian on the left.
            switch (mode)
            {
                case CalendarKind.Persian: right = CalendarKind.Hijri; left = CalendarKind.Gregorian; break;
                case CalendarKind.Gregorian: right = CalendarKind.Persian; left = CalendarKind.Hijri; break;
                default: right = CalendarKind.Persian; left = CalendarKind.Gregorian; break;
            }
        }

        // ------------------------------------------------------------ input

        private string HitTest(Point p)
        {
            // The title counts only within TitleWidth plus 20 pixels of its right edge, so the
            // empty left part of that line hits nothing. "mode" and "cell" are both four
            // characters long, which the handlers rely on when they parse the index with
            // Substring(4).
            if (prevRect.Contains(p)) return "prev";
            if (nextRect.Contains(p)) return "next";
            if (todayRect.Contains(p)) return "today";
            if (convRect.Width >= 60 && convRect.Contains(p)) return "conv";
            for (int i = 0; i < 3; i++)
                if (modeRects[i].Contains(p)) return "mode" + i;
            if (titleRect.Contains(p) && p.X > titleRect.Right - TitleWidth() - 20) return "title";
            for (int i = 0; i < rows * 7; i++)
                if (cellRects[i].Contains(p)) return "cell" + i;
            return null;
        }

        private int TitleWidth()
        {
            // Width of the title string in its font on one line; HitTest widens it by 20 pixels.
            return TextRenderer.MeasureText(TitleText(), TitleFont(), new Size(1000, 60),
                TextFormatFlags.NoPadding).Width;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Repaint and tooltip refresh happen only when the key changes, so moving inside one
            // cell does neither.
            string h = HitTest(e.Location);
            if (h != hot)
            {
                hot = h;
                Cursor = h != null ? Cursors.Hand : Cursors.Default;
                Invalidate();
                UpdateTip();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hot != null) { hot = null; Invalidate(); }
            UpdateTip();          // clears the stale tip if the pointer left the grid fast
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus is taken on any button so the keys work next; only the left button acts beyond
            // that.
            Focus();
            if (e.Button != MouseButtons.Left) return;
            string hit = HitTest(e.Location);
            if (hit == null) return;
            // Clicking a padding cell selects a date outside the month, and SelectDate then loads
            // that month.
            if (hit == "prev") ShiftMonth(-1);
            else if (hit == "next") ShiftMonth(1);
            else if (hit == "today") GoToday();
            else if (hit == "title") ShowMonthMenu();
            else if (hit == "conv" && ConverterRequested != null) ConverterRequested(this, EventArgs.Empty);
            else if (hit.StartsWith("mode")) Mode = ModeAt(int.Parse(hit.Substring(4)));
            else if (hit.StartsWith("cell")) SelectDate(gridStart.AddDays(int.Parse(hit.Substring(4))));
        }

        // double-clicking a day asks for a note on it
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // The first click of the pair has already selected the cell through OnMouseDown.
            base.OnMouseDoubleClick(e);
            string hit = HitTest(e.Location);
            if (e.Button == MouseButtons.Left && hit != null && hit.StartsWith("cell")
                && NoteRequested != null)
                NoteRequested(this, new DateEventArgs(gridStart.AddDays(int.Parse(hit.Substring(4)))));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The context menu opens on button release; the day is selected first so the grid
            // shows which day the menu refers to.
            if (e.Button != MouseButtons.Right) return;
            string hit = HitTest(e.Location);
            if (hit == null || !hit.StartsWith("cell")) return;
            DateTime day = gridStart.AddDays(int.Parse(hit.Substring(4)));
            SelectDate(day);

            // A new menu is built for each right click; its disposal is posted with BeginInvoke,
            // so it runs after the Closed handlers have returned rather than inside them.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            menu.Font = Make(10, FontStyle.Regular);
            // The lambda captures the local day, so the item raises NoteRequested for the
            // right-clicked date even if the selection changes before it is chosen.
            menu.Items.Add("افزودن یادداشت برای " + IranCalendar.Format(day, CalendarKind.Persian, true), null,
                (o, a) =>
                {
                    if (NoteRequested != null) NoteRequested(this, new DateEventArgs(day));
                });
            // the menu is disposed once it has closed
            menu.Closed += (o, a) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(this, e.Location);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // A positive Delta, the wheel turned away from the user, goes back a month; the other
            // direction goes forward.
            ShiftMonth(e.Delta > 0 ? -1 : 1);
        }

        // arrows/page keys move the selection; they must reach OnKeyDown instead
        // of being swallowed by the container's focus navigation
        protected override bool IsInputKey(Keys keyData)
        {
            // Modifiers are masked off, so Shift or Ctrl with these keys is treated as input as
            // well.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down:
                case Keys.PageUp: case Keys.PageDown: case Keys.Home:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // the grid runs right to left, so Left steps to the next day
            switch (e.KeyCode)
            {
                // Up and Down move a whole week, one grid row; leaving the shown month through any
                // of these makes SelectDate load the new month.
                case Keys.Left: SelectDate(selected.AddDays(1)); break;
                case Keys.Right: SelectDate(selected.AddDays(-1)); break;
                case Keys.Up: SelectDate(selected.AddDays(-7)); break;
                case Keys.Down: SelectDate(selected.AddDays(7)); break;
                case Keys.PageUp: ShiftMonth(-1); break;
                case Keys.PageDown: ShiftMonth(1); break;
                case Keys.Home: GoToday(); break;
                // Other keys return before Handled is set and are left to default handling.
                default: return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Focus changes repaint because OnPaint draws the dotted focus outline only while the
        /// control has focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        // clicking the title is the keyboard-free way to jump months and years
        private void ShowMonthMenu()
        {
            // Like the cell menu, this menu is built per click and disposed after it closes.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.RightToLeft = RightToLeft.Yes;
            // non-Persian calendars get a Latin font
            menu.Font = mode == CalendarKind.Persian
                ? Make(10, FontStyle.Regular) : new Font("Segoe UI", 10);
            menu.ShowImageMargin = false;
            menu.ShowCheckMargin = true;
            // Lists months 1 to 12 of the shown year with the shown month checked; m copies the
            // loop variable because a for loop's variable is shared by all iterations and each
            // lambda must keep its own month.
            for (int month = 1; month <= 12; month++)
            {
                int m = month;
                ToolStripMenuItem it = new ToolStripMenuItem(
                    NameWithNumber(mode, month) + " " + IranCalendar.Digits(mode, viewYear));
                it.Checked = month == viewMonth;
                // viewYear is read when the item is clicked, not when the menu is built.
                it.Click += (o, a) => ShowMonth(viewYear, m);
                menu.Items.Add(it);
            }
            menu.Items.Add(new ToolStripSeparator());
            // The year items shift twelve months through ShiftMonth; their labels show the year
            // before and after the shown one.
            menu.Items.Add("سال قبل (" + IranCalendar.Digits(mode, viewYear - 1) + ")", null,
                (o, a) => ShiftMonth(-12));
            menu.Items.Add("سال بعد (" + IranCalendar.Digits(mode, viewYear + 1) + ")", null,
                (o, a) => ShiftMonth(12));
            menu.Closed += (o, e) => BeginInvoke(new Action(menu.Dispose));
            // Opens below the title's right edge, extending down and to the left.
            menu.Show(this, new Point(titleRect.Right - 6, titleRect.Bottom), ToolStripDropDownDirection.BelowLeft);
        }

        // ------------------------------------------------------------ tooltip

        private void UpdateTip()
        {
            // re-arm the tooltip when the hovered cell's date changes under a
            // still pointer (month nav / mode switch without mouse movement)
            String key = hot != null && hot.StartsWith("cell") ? hot + "|" + gridStart.Ticks : null;
            // An unchanged key means the tooltip already matches; otherwise the lines are rebuilt,
            // and a null key clears the tooltip text.
            if (key == tipFor) return;
            tipFor = key;
            if (key == null) { tip.SetToolTip(this, null); return; }
            // The hovered index becomes a date by its offset from gridStart.
            DateTime d = gridStart.AddDays(int.Parse(hot.Substring(4)));
            tipLines.Clear();
            // The date comes first in Persian, Gregorian and Hijri, each flagged for the Latin
            // font unless Persian. An empty line precedes the events block and another the notes
            // block, each added only when that block has entries.
            foreach (CalendarKind k in new[] { CalendarKind.Persian,
                CalendarKind.Gregorian, CalendarKind.Hijri })
                tipLines.Add(new KeyValuePair<string, bool>(IranCalendar.FormatWithNumber(d, k, true),
                    k != CalendarKind.Persian));
            List<DayEvent> ev = EventsOf(d);
            if (ev.Count > 0) tipLines.Add(new KeyValuePair<string, bool>("", false));
            foreach (DayEvent e in ev)
                tipLines.Add(new KeyValuePair<string, bool>("• " + e.Title + (e.Holiday ? " (تعطیل)" : ""), false));
            List<CalendarNote> ns = NotesOf(d);
            if (ns.Count > 0) tipLines.Add(new KeyValuePair<string, bool>("", false));
            foreach (CalendarNote n in ns)
                tipLines.Add(new KeyValuePair<string, bool>("یادداشت: " + n.Display
                    + (n.IsDone ? " (انجام شد)" : ""), false));
            // Tip_Draw paints tipLines itself; the text only arms the tooltip
            List<string> visible = new List<string>();
            foreach (KeyValuePair<string, bool> l in tipLines) visible.Add(l.Key);
            tip.SetToolTip(this, String.Join("\n", visible.ToArray()));
        }

        private Font TipFont(bool latin)
        {
            // Falls back to the control's Font while the subtitle fonts do not exist yet.
            Font f = latin ? fSubLatin : fSub;
            return f != null ? f : Font;
        }

        private int TipLineHeight(KeyValuePair<string, bool> line, int width)
        {
            Font f = TipFont(line.Value);
            if (line.Key.Length == 0) return f.Height / 2;                 // separator gap
            // Text lines take their wrapped height at the given width plus 3 pixels of spacing.
            return TextRenderer.MeasureText(line.Key, f, new Size(width, 2000),
                TextFormatFlags.WordBreak | TextFormatFlags.RightToLeft
                | TextFormatFlags.Right | TextFormatFlags.NoPadding).Height + 3;
        }

        // sizes the popup to the measured lines
        private void Tip_Popup(object sender, PopupEventArgs e)
        {
            int width = 0, height = 0;
            foreach (KeyValuePair<string, bool> l in tipLines)
            {
                if (l.Key.Length > 0)
                    width = Math.Max(width, TextRenderer.MeasureText(l.Key, TipFont(l.Value),
                        new Size(TipWidth, 2000),
                        TextFormatFlags.WordBreak | TextFormatFlags.RightToLeft
                        | TextFormatFlags.Right | TextFormatFlags.NoPadding).Width);
                height += TipLineHeight(l, TipWidth);
            }
            e.ToolTipSize = new Size(Math.Min(TipWidth, width) + 24, height + 16);
        }

        private void Tip_Draw(object sender, DrawToolTipEventArgs e)
        {
            using (SolidBrush back = new SolidBrush(PageUi.Navy))
                e.Graphics.FillRectangle(back, e.Bounds);
            // Lines are measured again at the popup's inner width, drawn white on navy 12 pixels
            // in from the left and stacked from 8 pixels below the top; empty lines only advance
            // the position.
            int width = e.Bounds.Width - 24, top = e.Bounds.Y + 8;
            foreach (KeyValuePair<string, bool> l in tipLines)
            {
                int height = TipLineHeight(l, width);
                if (l.Key.Length > 0)
                    TextRenderer.DrawText(e.Graphics, l.Key, TipFont(l.Value),
                        new Rectangle(e.Bounds.X + 12, top, width, height), System.Drawing.Color.White,
                        TextFormatFlags.WordBreak | TextFormatFlags.RightToLeft
                        | TextFormatFlags.Right | TextFormatFlags.NoPadding);
                top += height;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip and fonts belong to the control and are released only on a disposing
            // call.
            if (disposing) { tip.Dispose(); DisposeFonts(); }
            base.Dispose(disposing);
        }
    }
}
