using System;
using System.IO;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پوشه‌های تنظیمات برنامه: پوشهٔ داده برنامه (مشترک همهٔ کاربران این دستگاه) و پوشهٔ نصب قدیمی.
    /// </summary>
    public static class clsSetup
    {
        /// <summary>پوشهٔ داده برنامه؛ همان پوشه‌ای که گزارش خطا و پشتیبان‌ها هم زیر آن هستند.</summary>
        public static string ConfigFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IHesab"); }
        }

        /// <summary>فایل تنظیم سرور برای نصب شبکه‌ای (کلید Server).</summary>
        public static string ServerConfigFile
        {
            get { return Path.Combine(ConfigFolder, "Server.ini"); }
        }

        /// <summary>نصب‌های قدیمی فایل تنظیم را کنار خود برنامه نگه می‌داشتند.</summary>
        public static string LegacyConfigFolder
        {
            get { return Application.StartupPath; }
        }
    }
}
