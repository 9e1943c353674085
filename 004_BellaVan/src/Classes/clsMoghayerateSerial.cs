using System.Windows.Forms;

namespace BellaVan.Classes
{
    #region - ویژگی های مغایرت سنجی سریال ها -
    /// <summary>
    /// One row per serial. The two flags are separate bools, so a serial can be marked in both
    /// checks at once.
    /// </summary>
    public class clsMoghayerateSerial
    {
        /// <summary>
        /// سریال
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// مغایرت انبار
        /// </summary>
        public bool ExitInRepository { get; set; }
        /// <summary>
        /// مغایرت ورود خروج
        /// </summary>
        public bool ExitInMoghayerat { get; set; }
    }
    #endregion
}
