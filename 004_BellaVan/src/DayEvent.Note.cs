namespace BellaVan
{
    public partial class DayEvent
    {
        /// <summary>The user's note behind the event; null for the calendar's own occasions.</summary>
        public CalendarNote Note { get; set; }

        /// <summary>An occasion of the calendar that is not an official one (shown muted).</summary>
        public bool Unofficial { get; set; }

        /// <summary>A note shown as an event of its day, titled with the note's text.</summary>
        public static DayEvent FromNote(CalendarNote note)
        {
            return new DayEvent { Date = note.NoteDate.Date, Title = note.Display, Holiday = false, Note = note };
        }
    }
}
