namespace BellaVan
{
    /// <summary>
    /// وضعیت بازگردانی پیش‌نویس روی فرم‌ها: تا وقتی ردیف‌های یک جدول از پیش‌نویس پر می‌شوند
    /// RestoringGrid روشن است تا رویدادهای جابجایی ردیف آن را ویرایش کاربر نپندارند.
    /// </summary>
    internal static class clsDraftSnapshot
    {
        public static bool RestoringGrid { get; private set; }

        /// <summary>پر کردن جدول را با RestoringGrid روشن اجرا می‌کند.</summary>
        public static void RestoreGrid(System.Action fill)
        {
            bool was = RestoringGrid;
            RestoringGrid = true;
            try { fill(); }
            finally { RestoringGrid = was; }
        }
    }
}
