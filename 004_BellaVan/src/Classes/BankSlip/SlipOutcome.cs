namespace BellaVan.Classes.BankSlip
{
    /// <summary>نتیجه‌ی دریافت یک فیش از پیام‌رسان یا API</summary>
    public enum SlipOutcome
    {
        /// <summary>دریافت فیش در تنظیمات خاموش است</summary>
        Disabled,
        /// <summary>در صندوق ثبت شد</summary>
        Stored,
        /// <summary>ثبت شد و تکرار دقیق فیشی قبلی است</summary>
        Duplicate,
        /// <summary>همین پیام یا تصویر قبلاً رسیده است</summary>
        Repeat,
        /// <summary>تصویر فیش بانکی نیست یا خوانا نیست</summary>
        NotSlip,
        Error,
        Received = Stored
    }
}
