// Replacement for FarsiLibrary's date utilities: its PersianCalendar, here the framework's System.Globalization.PersianCalendar.
namespace FarsiLibrary.Utils
{
    /// <summary>
    /// Solar Hijri calendar (GetYear, GetMonth, GetDayOfMonth, ToDateTime …) of the framework under FarsiLibrary's name.
    /// </summary>
    public class PersianCalendar : System.Globalization.PersianCalendar
    {
    }
}
