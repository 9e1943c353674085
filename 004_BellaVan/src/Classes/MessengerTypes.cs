using System;

namespace BellaVan.Classes
{
    /// <summary>
    /// کانال پیام‌رسان. مقدار در ستون‌های TINYINT با نام Channel ذخیره می‌شود؛ واتس‌اپ ۱ و روبیکا ۴
    /// با کانال‌های فیش بانکی یکی است.
    /// </summary>
    public enum MessengerChannel : byte
    {
        WhatsApp = 1,
        Telegram = 2,
        Bale = 3,
        Rubika = 4
    }

    /// <summary>سندهایی که برای مشتری خودکار فرستاده می‌شوند (ستون Documents، با پیش‌فرض ۱)</summary>
    [Flags]
    public enum MessengerAutoDocs
    {
        None = 0,
        SaleInvoice = 1,
        Receipt = 2,
        Payment = 4
    }

    /// <summary>علت ناکامی یک فراخوانی سرویس بیرونی؛ هر کدام متن جدایی در رابط دارد</summary>
    public enum ApiFailure
    {
        Unknown = 0,
        Offline = 1,
        Rejected = 2
    }
}
