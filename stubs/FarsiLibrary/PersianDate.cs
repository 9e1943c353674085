// Replacement for FarsiLibrary's date utilities: a Persian date and its converter, over System.Globalization.PersianCalendar.
namespace FarsiLibrary.Utils
{
    using System;

    /// <summary>
    /// A date and time in the Persian (Solar Hijri) calendar.
    /// </summary>
    public class PersianDate
    {
        public PersianDate(int year, int month, int day, int hour, int minute, int second)
        {
            this.Year = year;
            this.Month = month;
            this.Day = day;
            this.Hour = hour;
            this.Minute = minute;
            this.Second = second;
        }

        public int Year { get; }
        public int Month { get; }
        public int Day { get; }
        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }

        /// <summary>
        /// Formats with the tokens yyyy, MM, dd, HH, mm and ss; other characters are kept as they are.
        /// </summary>
        public string ToString(string format)
        {
            return format.Replace("yyyy", this.Year.ToString("0000"))
                .Replace("MM", this.Month.ToString("00"))
                .Replace("dd", this.Day.ToString("00"))
                .Replace("HH", this.Hour.ToString("00"))
                .Replace("mm", this.Minute.ToString("00"))
                .Replace("ss", this.Second.ToString("00"));
        }
    }

    /// <summary>
    /// Converts Gregorian dates to Persian ones.
    /// </summary>
    public static class PersianDateConverter
    {
        private static readonly System.Globalization.PersianCalendar Calendar = new System.Globalization.PersianCalendar();

        public static PersianDate ToPersianDate(DateTime date)
        {
            return new PersianDate(Calendar.GetYear(date), Calendar.GetMonth(date), Calendar.GetDayOfMonth(date), date.Hour, date.Minute, date.Second);
        }
    }
}
