namespace BellaVan
{
    /// <summary>
    /// وضعیت بازگردانی پیش‌نویس روی فرم‌ها: تا وقتی ردیف‌های یک جدول از پیش‌نویس پر می‌شوند
    /// RestoringGrid روشن است تا رویدادهای جابجایی ردیف آن را ویرایش کاربر نپندارند.
    /// </summary>
    internal static class clsDraftSnapshot
    {
        public static bool RestoringGrid { get; internal set; }

    }
}
