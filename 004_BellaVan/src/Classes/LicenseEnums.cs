using System;

namespace BellaVan.Classes
{
    /// <summary>
    /// امکانات جانبی مجوز؛ در کلید ۲۰ رقمی دو رقم LL (حداکثر ۹۹) است و پرچم‌ها با هم جمع می‌شوند.
    /// </summary>
    [Flags]
    public enum LicenseFeatures
    {
        None = 0,
        Letters = 1,
        Training = 2,
        Mobile = 4
    }

    /// <summary>ماژول‌های دارای کلید جدا (FF در کلید ماژول، ستون Module از نوع tinyint)</summary>
    public enum LicenseModule
    {
        Installment = 1,
        Appointment = 2,
        Api = 3
    }

    /// <summary>نتیجه خواندن یا فعال‌سازی سریال نرم‌افزاری</summary>
    public enum SoftLockStatus
    {
        None = 0,
        Valid = 1,
        Expired = 2,
        Invalid = 3
    }

    /// <summary>نوع سریالی که دفتر با آن مهر شده است (به ترتیب کمبوی فرم درباره)</summary>
    public enum BookSerialKind : byte
    {
        Hardware = 0,
        Software = 1
    }

    /// <summary>نتیجه بررسی مهر دفتر</summary>
    public enum BookGuardStatus
    {
        Ok = 0,
        Unprotected = 1,
        Tampered = 2,
        Foreign = 3,
        Error = 4
    }

    /// <summary>حالت نگهبان USB</summary>
    public enum GuardState
    {
        Normal = 0,
        Scanning = 1,
        Alert = 2,
        Bad = 3
    }

    /// <summary>وضعیت کلید یک ماژول</summary>
    public enum ModuleLicenseStatus
    {
        None = 0,
        Valid = 1,
        Expired = 2,
        Invalid = 3
    }
}
