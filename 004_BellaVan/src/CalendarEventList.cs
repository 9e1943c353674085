/*
 * An owner-drawn, right-to-left ListBox that shows one row per DayEvent, with a date chip, a
 * numeric date, an optional check circle for notes, and a wrapped title. SetItems stores the
 * events, the calendar kind and the selected date, then Reload works out one chip width for all
 * rows and re-adds every item. Adding items makes the ListBox ask OnMeasureItem for each row
 * height, and OnDrawItem paints the rows. Both use TextBounds, so chipWidth must be settled before
 * items are added. Mouse handlers hit-test through ItemAt and turn clicks into DateClicked or into
 * NoteCommand events of kind ToggleDone, Edit or Menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    // List of events for a date range. One list ( not one control per day ) so scrolling is
    // cheap.
    //
    // Each row shows a date chip on the right with the numeric date under it, and the event
    // title beside it. Notes get a check circle and an amber tint. Holidays are red.
    internal sealed class CalendarEventList : ListBox
    {
        /// <summary>
        /// Calendar used to format the chip and numeric dates; Persian chips use the control's
        /// Font, and every other kind uses Segoe UI.
        /// </summary>
        CalendarKind kind;
        /// <summary>
        /// Compared by exact DateTime equality with each event's Date, so a date that no event has
        /// leaves every row unhighlighted.
        /// </summary>
        DateTime selectedDate;
        /// <summary>
        /// Recomputed by Reload with a floor of 60; the initial 70 only applies before the first
        /// Reload.
        /// </summary>
        int chipWidth = 70;
        /// <summary>
        /// Client width at the last Reload; OnResize rebuilds the rows only when the width differs
        /// from this.
        /// </summary>
        int lastWidth;
        Font latinFont, numberFont;
        const int CheckSize = 18;
        Font strikeFont;
        /// <summary>
        /// The list passed to SetItems, held as given. Reload adds it in order, so its indexes
        /// match Items indexes, which SetSelectedDate relies on.
        /// </summary>
        List<DayEvent> source = new List<DayEvent>();

        /// <summary>
        /// Raised on a left click on a row, except a click on a note's check circle.
        /// </summary>
        public event EventHandler<DateEventArgs> DateClicked;

        public CalendarEventList()
        {
            // Variable owner draw makes the ListBox raise MeasureItem for each added item, so rows
            // can differ in height.
            DrawMode = DrawMode.OwnerDrawVariable;
            BorderStyle = BorderStyle.None;
            IntegralHeight = false;
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Cursor = Cursors.Hand;
            // Selection is never tracked by the ListBox itself; the highlight is painted from
            // selectedDate instead.
            SelectionMode = SelectionMode.None;
        }

        /// <summary>
        /// kind is set before Reload because the chip fonts and chip text that Reload measures
        /// depend on it.
        /// </summary>
        public void SetItems(List<DayEvent> items, CalendarKind dateKind, DateTime selected)
        {
            source = items;
            kind = dateKind;
            selectedDate = selected;
            Reload();
        }

        /// <summary>
        /// Repaints for the new highlight, then finds the first event on d and scrolls to it only
        /// if its row is partly outside the view. If no event matches, nothing scrolls.
        /// </summary>
        public void SetSelectedDate(DateTime d)
        {
            selectedDate = d;
            Invalidate();

            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].Date != d)
                    continue;

                // The rectangle is relative to the current scroll position, so a negative Top
                // means the row lies above the visible area.
                Rectangle r = GetItemRectangle(i);

                if (r.Top < 0 || r.Bottom > ClientSize.Height)
                    TopIndex = i;

                return;
            }
        }

        /// <summary>
        /// The chip is as wide as the widest day-month text plus 20 or numeric text plus 12, with a
        /// floor of 60. For example, a 52 px label and a 45 px number give max(60, 72, 57) = 72.
        /// </summary>
        void Reload()
        {
            chipWidth = 60;

            foreach (DayEvent e in source)
            {
                chipWidth = Math.Max(chipWidth, TextRenderer.MeasureText(IranCalendar.DayMonth(e.Date, kind), ChipFont(),
                    new Size(300, 40), TextFormatFlags.NoPadding).Width + 20);
                chipWidth = Math.Max(chipWidth, TextRenderer.MeasureText(IranCalendar.Numeric(e.Date, kind), NumberFont(),
                    new Size(300, 40), TextFormatFlags.NoPadding).Width + 12);
            }

            // Items are re-added only after chipWidth is final, because the MeasureItem calls
            // raised by Items.Add subtract it in TextBounds.
            BeginUpdate();
            Items.Clear();

            foreach (DayEvent e in source)
            {
                Items.Add(e);
            }

            EndUpdate();
            lastWidth = ClientSize.Width;
        }

        /// <summary>
        /// Row heights are measured only when items are added, but title wrapping depends on width.
        /// A width change therefore re-adds every row and restores TopIndex, while a height-only
        /// change just repaints.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (ClientSize.Width != lastWidth && Items.Count > 0)
            {
                int anchor = TopIndex;
                Reload();

                if (anchor < Items.Count)
                    TopIndex = anchor;
            }

            Invalidate();
        }

        /// <summary>
        /// The Segoe UI font is cached in latinFont and rebuilt when the control's font size
        /// changes.
        /// </summary>
        Font ChipFont()
        {
            if (kind == CalendarKind.Persian)
                return Font;

            if (latinFont == null || latinFont.Size != Font.Size)
                latinFont = new Font("Segoe UI", Font.Size);

            return latinFont;
        }

        // The numeric date under a chip: a little smaller than the chip font.
        Font NumberFont()
        {
            Font f = ChipFont();
            // Example: chip font 9.5 gives 8; chip font 8 gives the 7 floor. The cache is rebuilt
            // when either the size or the family changes, such as after switching between Persian
            // and another kind.
            float size = Math.Max(7.0f, f.Size - 1.5f);

            if (numberFont == null || numberFont.Size != size || numberFont.FontFamily.Name != f.FontFamily.Name)
                numberFont = new Font(f.FontFamily, size);

            return numberFont;
        }

        /// <summary>
        /// Used for both measuring and drawing, so the measured row height fits the suffixed title
        /// that is actually drawn.
        /// </summary>
        static string TitleOf(DayEvent e)
        {
            return e.Holiday ? e.Title + " (تعطیل)" : e.Title;
        }

        /// <summary>
        /// The title starts 10 px in, or 36 px for notes to clear the 18 px check circle. Its right
        /// edge stops 10 px short of the chip, which sits at Right - 12 - chipWidth. Example: row
        /// 400, chip 72, note: width = 400 - 72 - 22 - 36 = 270.
        /// </summary>
        Rectangle TextBounds(Rectangle row, DayEvent ev)
        {
            int start = ev.Note == null ? 10 : 36;
            return new Rectangle(row.X + start, row.Y + 8, Math.Max(20, row.Width - chipWidth - 22 - start), row.Height - 16);
        }

        /// <summary>
        /// Drawing and hit testing share this rectangle, so clicks land where the circle is
        /// painted.
        /// </summary>
        static Rectangle CheckBounds(Rectangle row)
        {
            return new Rectangle(row.X + 10, row.Y + 11, CheckSize, CheckSize);
        }

        /// <summary>
        /// Strikeout copy of the control font for done notes, cached and rebuilt when size or
        /// family changes.
        /// </summary>
        Font StrikeFont()
        {
            if (strikeFont == null || strikeFont.Size != Font.Size || strikeFont.FontFamily.Name != Font.FontFamily.Name)
                strikeFont = new Font(Font, FontStyle.Strikeout);

            return strikeFont;
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            if (e.Index < 0 || e.Index >= Items.Count)
                return;

            DayEvent ev = (DayEvent)Items[e.Index];
            // Only the width of this probe rectangle matters; the title is wrapped to the width it
            // would have in the current client area.
            int width = TextBounds(new Rectangle(0, 0, ClientSize.Width, 100), ev).Width;
            int textHeight = TextRenderer.MeasureText(TitleOf(ev), Font, new Size(width, 2000), TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding).Height;

            // Height is the wrapped text plus 18, held between 56 and 255, the ListBox's item
            // height limit. Example: text 30 gives 56, text 60 gives 78.
            e.ItemHeight = Math.Min(255, Math.Max(56, textHeight + CheckSize));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;

            DayEvent ev = (DayEvent)Items[e.Index];
            CalendarNote note = ev.Note;
            Rectangle row = e.Bounds;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Boolean selected = ev.Date == selectedDate;
            // The selected tint wins over the note's amber tint, which wins over plain white.
            Color fill = selected ? Color.FromArgb(239, 246, 255) : note != null ? Color.FromArgb(255, 251, 235) : Color.White;

            using (SolidBrush b = new SolidBrush(fill))
            { g.FillRectangle(b, row); }

            // Separators go between rows only, so the last row has none.
            if (e.Index < Items.Count - 1)
            {
                using (Pen p = new Pen(PageUi.Line))
                { g.DrawLine(p, row.X + 8, row.Bottom - 1, row.Right - 8, row.Bottom - 1); }
            }

            // The selected day's bar sits on the right edge — the list reads from the right.
            if (selected)
            {
                using (SolidBrush b = new SolidBrush(PageUi.Blue))
                { g.FillRectangle(b, row.Right - 3, row.Y + 4, 3, row.Height - 8); }
            }

            Rectangle? check = note == null ? (Rectangle?)null : CheckBounds(row);
            Color fore, back;

            // Chip colours follow a priority order: note, then holiday, then unofficial, then the
            // default blue.
            if (note != null)
            {
                back = PageUi.AmberSoft;
                fore = PageUi.Amber;
            }
            else if (ev.Holiday)
            {
                back = CalendarMonthView.RedSoft;
                fore = CalendarMonthView.Red;
            }
            else if (ev.Unofficial)
            {
                back = Color.FromArgb(241, 245, 249);
                fore = PageUi.Muted;
            }
            else
            {
                back = PageUi.BlueSoft;
                fore = PageUi.BlueHot;
            }

            // The chip is 12 px from the right edge and 24 px tall. The numeric date goes in an 18
            // px strip 3 px below it.
            Rectangle chip = new Rectangle(row.Right - 12 - chipWidth, row.Y + 8, chipWidth, 24);
            using (GraphicsPath path = PageUi.Round(chip, 8))
            using (SolidBrush b = new SolidBrush(back))
            { g.FillPath(b, path); }

            TextRenderer.DrawText(g, IranCalendar.DayMonth(ev.Date, kind), ChipFont(), chip, fore,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            // The numeric date, small and gray, under the chip.
            TextRenderer.DrawText(g, IranCalendar.Numeric(ev.Date, kind), NumberFont(),
                new Rectangle(chip.X, chip.Bottom + 3, chip.Width, CheckSize), PageUi.Muted,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

            if (check != null)
            {
                DrawCheck(g, check.Value, note.IsDone);
            }

            Rectangle text = TextBounds(row, ev);
            // Moved to 11 px so the first title line aligns with the check circle, which also
            // starts 11 px down.
            text.Y = row.Y + 11;
            // A done note's title is muted and struck out, and an open note's is ink. Non-note
            // rows are red for holidays and muted for unofficial events.
            Color titleFore = note != null ? (note.IsDone ? PageUi.Muted : PageUi.Ink) :
                ev.Holiday ? CalendarMonthView.Red : ev.Unofficial ? PageUi.Muted : PageUi.Ink;

            TextRenderer.DrawText(g, TitleOf(ev), note != null && note.IsDone ? StrikeFont() : Font,
                text, titleFore, TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
        }

        // Circle check: filled green with a tick when done, an amber ring otherwise.
        public static void DrawCheck(Graphics g, Rectangle r, bool done)
        {
            // Set here as well because this public method may be called with another Graphics
            // object.
            g.SmoothingMode = SmoothingMode.AntiAlias;

            if (done)
            {
                using (SolidBrush b = new SolidBrush(PageUi.Green))
                { g.FillEllipse(b, r); }

                using (Pen pen = new Pen(Color.White, 2.0f) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
                {
                    // For the 18 px circle at (10, 11), the tick runs through (15, 20), (18, 24)
                    // and (24, 16).
                    g.DrawLines(pen, new Point[]
                    {
                        new Point(r.X + 5, r.Y + r.Height / 2),
                        new Point(r.X + r.Width / 2 - 1, r.Bottom - 5),
                        new Point(r.Right - 4, r.Y + 5)
                    });
                }
            }
            else
            {
                using (SolidBrush b = new SolidBrush(Color.White))
                { g.FillEllipse(b, r); }

                using (Pen pen = new Pen(CalendarMonthView.NoteAmber, 1.6f))
                { g.DrawEllipse(pen, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2); }
            }
        }

        /// <summary>
        /// Raised only for rows whose event has a Note, carrying that note, the action and the
        /// point in this control's coordinates.
        /// </summary>
        public event EventHandler<NoteCommandEventArgs> NoteCommand;

        DayEvent ItemAt(Point p, out Rectangle bounds)
        {
            bounds = Rectangle.Empty;
            int index = IndexFromPoint(p);

            if (index < 0 || index >= Items.Count)
                return null;

            bounds = GetItemRectangle(index);

            // The event is returned only when the point lies inside the found row's rectangle.
            // bounds is filled once an index exists, and is Empty otherwise.
            return bounds.Contains(p) ? (DayEvent)Items[index] : null;
        }

        void RaiseNote(DayEvent ev, NoteCommandKind kind, Point p)
        {
            if (NoteCommand != null) NoteCommand(this, new NoteCommandEventArgs(ev.Note, kind, p));
        }

        // Hit test for the check circle, with a little slack around it.
        static Boolean OnCheck(Rectangle row, Point p)
        {
            Rectangle r = CheckBounds(row);
            // Grows the 18 px target by 4 px per side, to 26 × 26.
            r.Inflate(4, 4);

            return r.Contains(p);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            Rectangle bounds;
            DayEvent ev = ItemAt(e.Location, out bounds);

            if (ev == null || e.Button != MouseButtons.Left)
                return;

            // A hit on the circle toggles the note and stops there; anywhere else on the row,
            // including the rest of a note row, selects the date.
            if (ev.Note != null && OnCheck(bounds, e.Location))
            {
                RaiseNote(ev, NoteCommandKind.ToggleDone, e.Location);
                return;
            }

            if (DateClicked != null) DateClicked(this, new DateEventArgs(ev.Date));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            Rectangle bounds;
            DayEvent ev = ItemAt(e.Location, out bounds);

            // A double click on the circle is ignored so that it does not open the editor.
            if (ev == null || ev.Note == null || e.Button != MouseButtons.Left || OnCheck(bounds, e.Location))
                return;

            RaiseNote(ev, NoteCommandKind.Edit, e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle bounds;
            DayEvent ev = ItemAt(e.Location, out bounds);

            // The menu command fires on release of the right button, only over a note row.
            if (ev != null && ev.Note != null && e.Button == MouseButtons.Right)
                RaiseNote(ev, NoteCommandKind.Menu, e.Location);
        }
    }

    /// <summary>
    /// Carries the note, the requested action and the mouse point so a handler can open a menu at
    /// that point.
    /// </summary>
    internal sealed class NoteCommandEventArgs : EventArgs
    {
        public readonly CalendarNote Note;
        public readonly NoteCommandKind Kind;
        public readonly Point Location;

        public NoteCommandEventArgs(CalendarNote note, NoteCommandKind kind, Point location)
        {
            Note = note;
            Kind = kind;
            Location = location;
        }
    }

    /// <summary>
    /// Carries the date of the clicked row.
    /// </summary>
    internal sealed class DateEventArgs : EventArgs
    {
        public readonly DateTime Date;

        public DateEventArgs(DateTime date)
        {
            Date = date;
        }
    }
}
