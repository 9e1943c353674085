namespace BellaVan
{
    public partial class DayEvent
    {
        /// <summary>The order of a day's events: official days off first, then other events and notes, then unofficial occasions.</summary>
        public int Rank
        {
            get { return Holiday ? 0 : Unofficial ? 2 : 1; }
        }
    }
}
