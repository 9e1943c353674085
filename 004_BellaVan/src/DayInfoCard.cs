/*
 * Paints a card summarising one day from the state that SetDay stores: the date, today, the active
 * calendar kind and the holiday flag. OnPaint draws top to bottom on a running y: the full date in
 * the active calendar, then a row of status chips, then one line per calendar, then a rule and a
 * Persian year-position line. Chips are placed right to left, with each Chip call returning the
 * right edge for the next one. OfficialHoliday checks the event table to choose the holiday chip's
 * wording. Fonts are created and disposed on each paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    // The side card: the selected day in every calendar, its distance from today, whether it is
    // a holiday or an estimated Hijri date, and its place in the Persian year.
    internal sealed class DayInfoCard : SoftCard
    {
        public const int PreferredCardHeight = 214;

        /// <summary>
        /// date and today start as today, so the card draws something before SetDay is first
        /// called.
        /// </summary>
        DateTime date = DateTime.Today;
        DateTime today = DateTime.Today;
        CalendarKind mode;
        bool holiday;

        public DayInfoCard()
        {
            RightToLeft = RightToLeft.Yes;
        }

        /// <summary>
        /// today comes from the caller rather than the clock, so the distance chip is measured
        /// against the caller's notion of today.
        /// </summary>
        public void SetDay(DateTime d, DateTime todayDate, CalendarKind kind, bool isHoliday)
        {
            date = d;
            today = todayDate;
            mode = kind;
            holiday = isHoliday;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle card = CardBounds;
            // Content is inset 18 px from each side of the card.
            int right = card.Right - 18;
            int x = card.X + 18;
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            // 178 is the Windows Arabic character set, used for every Persian-script font here.
            using (Font big = new Font(Font.FontFamily, 14, FontStyle.Bold, GraphicsUnit.Point, 178))
            using (Font small = new Font(Font.FontFamily, 9f, FontStyle.Regular, GraphicsUnit.Point, 178))
            using (Font chipFont = new Font(Font.FontFamily, 9, FontStyle.Bold, GraphicsUnit.Point, 178))
            using (Font body = new Font(Font.FontFamily, 10, FontStyle.Regular, GraphicsUnit.Point, 178))
            using (Font latinBig = new Font("Segoe UI", 13, FontStyle.Bold))
            using (Font latin = new Font("Segoe UI", 10, FontStyle.Regular))
            {
                int y = card.Y + 14;

                // Persian titles use the control's family in bold; other kinds use Segoe UI.
                // Holidays are drawn in red.
                TextRenderer.DrawText(g, IranCalendar.Format(date, mode, true), mode == CalendarKind.Persian ? big : latinBig,
                    new Rectangle(x, y, right - x, 32), holiday ? CalendarMonthView.Red : PageUi.Ink, flags);
                y += 38;

                int chipRight = right;

                // Differences of 0, +1 and -1 get a single word each. Otherwise the absolute day
                // count is formatted with separators, converted by Fa, and given an after or
                // before suffix, so -5 becomes a five-days-ago label.
                string status = (date - today).Days == 0 ? "امروز" :
                    (date - today).Days == 1 ? "فردا" :
                    (date - today).Days == -1 ? "دیروز" :
                    IranCalendar.Fa(Math.Abs((date - today).Days).ToString("N0")) + ((date - today).Days > 0 ? " روز بعد" : " روز پیش");

                // Today's chip is solid blue with white text, and other days use soft blue.
                // chipRight moves to the left of the drawn chip.
                chipRight = Chip(g, status, chipFont, chipRight, y, (date - today).Days == 0 ? PageUi.Blue : PageUi.BlueSoft, (date - today).Days == 0 ? Color.White : PageUi.BlueHot);

                if (holiday)
                {
                    // A Friday without an official holiday event gets the Friday label; every
                    // other holiday gets the official-holiday label.
                    chipRight = Chip(g, date.DayOfWeek == DayOfWeek.Friday && !OfficialHoliday() ? "جمعه" : "تعطیل رسمی",
                        chipFont, chipRight, y, CalendarMonthView.RedSoft, CalendarMonthView.Red);
                }

                if (IranCalendar.IsHijriEstimated(date))
                {
                    // The return value goes unused because this is the last chip in the row.
                    Chip(g, "قمری تخمینی", chipFont, chipRight, y, PageUi.AmberSoft, PageUi.Amber);
                }

                y += 34;

                CalendarKind[] kinds = { CalendarKind.Persian, CalendarKind.Gregorian, CalendarKind.Hijri };

                // Each row draws the calendar name in a 56 px label at the right, the numeric date
                // at the left, and the formatted date between them, in blue for the active kind.
                foreach (CalendarKind kind in kinds)
                {
                    Rectangle label = new Rectangle(right - 56, y, 56, 26);
                    TextRenderer.DrawText(g, IranCalendar.KindNames[(int)kind], chipFont, label, PageUi.Muted, flags);

                    Font font = kind == CalendarKind.Persian ? body : latin;
                    string numbers = IranCalendar.Numeric(date, kind);
                    int numbersWidth = TextRenderer.MeasureText(g, numbers, font, new Size(400, 30), TextFormatFlags.NoPadding).Width;

                    TextRenderer.DrawText(g, numbers, font, new Rectangle(x, y, numbersWidth + 2, 26), PageUi.Muted,
                        TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

                    // The formatted date spans from 12 px after the numbers to 8 px before the
                    // label, at least 10 px. Example: x 18, label at 226, numbers 70 wide: width
                    // 226 - 8 - 18 - 70 - 12 = 118.
                    Rectangle value = new Rectangle(x + numbersWidth + 12, y, Math.Max(10, label.X - 8 - x - numbersWidth - 12), 26);
                    string full = IranCalendar.Format(date, kind, true);

                    // The long form falls back to the short form when it does not fit, rather than
                    // being cut off with an ellipsis.
                    if (TextRenderer.MeasureText(g, full, font, new Size(1000, 30), TextFormatFlags.NoPadding).Width > value.Width)
                    {
                        full = IranCalendar.Format(date, kind, false);
                    }

                    TextRenderer.DrawText(g, full, font, value, kind == mode ? PageUi.Blue : PageUi.Ink, flags);
                    y += 27;
                }

                // The Persian-calendar year this date falls in: the ordinal day of the year and
                // how many days are left until the Persian New Year.
                CalDate p = IranCalendar.From(date, CalendarKind.Persian);
                DateTime yearStart = IranCalendar.To(CalendarKind.Persian, p.Year, 1, 1);
                // The count is one-based, so New Year's day is day 1 and the tenth day after it is
                // day 11.
                int ordinal = (date - yearStart).Days + 1;
                string yearLine = "روز " + IranCalendar.Fa(ordinal) + "ام سال " + IranCalendar.Fa(p.Year);
                DateTime next;

                // If next year's first day cannot be converted, the days-left part is left off.
                // The minus 1 makes the last day of the year read 0.
                if (IranCalendar.TryTo(CalendarKind.Persian, p.Year + 1, 1, 1, out next))
                {
                    yearLine += "  ·  " + IranCalendar.Fa((next - date).Days - 1) + " روز تا پایان سال";
                }

                using (Pen rule = new Pen(PageUi.Line))
                {
                    g.DrawLine(rule, x, y + 6, right, y + 6);
                }

                TextRenderer.DrawText(g, yearLine, small,
                    new Rectangle(x, y + 10, right - x, 22), PageUi.Muted, flags);
            }
        }

        // Whether the date carries an official holiday event; a plain Friday is labelled "جمعه"
        // instead.
        bool OfficialHoliday()
        {
            // Any event on the date that has Holiday set counts.
            foreach (DayEvent e in IranCalendarEvents.On(date))
            {
                if (e.Holiday)
                    return true;
            }

            return false;
        }

        static int Chip(Graphics g, string text, Font font, int right, int y, Color back, Color fore)
        {
            // The chip is the text width plus 22 px, 26 px tall, with radius 13 for fully rounded
            // ends. It returns its left edge minus an 8 px gap, so a 40 px text occupies right -
            // 62 and the next chip ends at right - 70.
            int width = TextRenderer.MeasureText(text, font, new Size(300, 30), TextFormatFlags.NoPadding).Width + 22;
            Rectangle rect = new Rectangle(right - width, y, width, 26);

            using (GraphicsPath path = PageUi.Round(rect, 13))
            using (SolidBrush b = new SolidBrush(back))
            { g.FillPath(b, path); }

            TextRenderer.DrawText(g, text, font, rect, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

            return rect.X - 8;
        }
    }
}
