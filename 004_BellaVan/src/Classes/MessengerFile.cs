namespace BellaVan.Classes
{
    /// <summary>فایل پیوست پیام</summary>
    internal sealed class MessengerFile
    {
        public string Name;
        public byte[] Content;
        public bool IsImage;
        public string ContentType;

        /// <summary>نوع محتوا — اگر تعیین نشده باشد بر اساس تصویر یا PDF بودن</summary>
        public string Mime
        {
            get
            {
                if (!string.IsNullOrEmpty(ContentType)) return ContentType;
                // Without ContentType, IsImage alone decides between PNG and PDF.
                return IsImage ? "image/png" : "application/pdf";
            }
        }
    }
}
