namespace BellaVan
{
    /// <summary>
    /// پرچم‌های سراسری پنجرهٔ اصلی که فرم‌های دیگر می‌خوانند و می‌نویسند.
    /// </summary>
    public static class frmMain
    {
        /// <summary>
        /// Set before the program ends or restarts itself, so the main window closes without asking
        /// the user and without the closing backup.
        /// </summary>
        public static bool bolEndOrRestartProgramFromCode;

        /// <summary>گزینهٔ «فقط فرم سریال» صفحهٔ ورود.</summary>
        public static bool bolOnlySerialForm;
    }
}
