using System;
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    /// <summary>
    /// The int values are fixed explicitly, so reordering the members does not change any stored
    /// value.
    /// </summary>
    public enum Mask : int
    {
        None = 0,
        DateOnly = 1,
        PhoneWithArea = 2,
        IpAddress = 3,
        SSN = 4,
        Decimal = 5,
        Digit = 6
    }
}
