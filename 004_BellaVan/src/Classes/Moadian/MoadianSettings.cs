namespace BellaVan.Classes.Moadian
{
    /// <summary>تنظیمات اتصال به سامانه مودیان (در جدول گزینه‌ها؛ کلید و رمزها رمزگذاری‌شده)</summary>
    public class MoadianSettings
    {
        /// <summary>شناسه یکتای حافظه مالیاتی (۶ نویسه، با حروف بزرگ)</summary>
        public string MemoryId = "";
        public string EconomicCode = "";
        public string BranchCode = "";
        public string BaseUrl = "";
        /// <summary>۱: کلید PEM و گواهی، ۲: فایل PFX</summary>
        public byte KeySource = 1;
        public string PrivateKeyPem = "";
        public string CertificatePem = "";
        public string PfxBase64 = "";
        public string PfxPassword = "";
        public string DefaultStuffId = "";
        public string DefaultUnitCode = "";
        /// <summary>مبالغ برنامه به تومان است و برای سامانه در ۱۰ ضرب می‌شود</summary>
        public bool AmountsInToman;
        /// <summary>روش تسویه: ۱ نقدی، ۲ نسیه</summary>
        public byte Settlement = 1;
        /// <summary>نوع صورتحساب: ۰ خودکار</summary>
        public byte InvoiceKind;

        /// <summary>کلید امضا ثبت شده است: فایل PFX، یا کلید خصوصی همراه گواهی</summary>
        public bool HasCredentials
        {
            get
            {
                return KeySource == 2
                    ? !string.IsNullOrEmpty(PfxBase64)
                    : !string.IsNullOrEmpty(PrivateKeyPem) && !string.IsNullOrEmpty(CertificatePem);
            }
        }
    }
}
