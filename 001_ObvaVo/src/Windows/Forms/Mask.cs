/*
 * Lists the input masks a form box can use: seven distinct values, None (0) through Digit (6),
 * plus alias names that all share DateOnly's value 1.
 */
using System;
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public enum Mask : int
    {
        None = 0,
        DateOnly = 1,
        PhoneWithArea = 2,
        IpAddress = 3,
        SSN = 4,
        Decimal = 5,
        Digit = 6,

        // Other names the forms use; each of those boxes takes a Persian date.
        Date = DateOnly, date = DateOnly, Persian = DateOnly, Persian_Date = DateOnly, PersianDate = DateOnly,
        /// <summary>
        /// Every alias equals 1, so casts and comparisons cannot tell them apart, and Enum.ToString
        /// on that value may return any of these names.
        /// </summary>
        DatePersian = DateOnly, ShamsiDate = DateOnly, ShamsiWithOutDayName = DateOnly, ShortPersianDate = DateOnly,
        Tarikh = DateOnly, iranian_date = DateOnly, Persian_Date_Month_Year = DateOnly, FullDate = DateOnly,
        Date_OnlyRealDate = DateOnly, Datewithslash = DateOnly, NormalDateWithSlash = DateOnly, YearMonthDay = DateOnly,
        Miladi = DateOnly, Numeric = DateOnly, Number = DateOnly, Numbers = DateOnly, Mask1 = DateOnly
    }
}
