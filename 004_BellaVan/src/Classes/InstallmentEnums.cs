namespace BellaVan.Classes
{
    /// <summary>روش محاسبه سود اقساط (ترتیب کمبوها جداست و با آرایه Methods نگاشت می‌شود)</summary>
    public enum InstallmentMethod : byte
    {
        NoInterest = 0,
        WithRas = 1,
        WithoutRas = 2,
        Bank = 3,
        Formula = 4
    }

    /// <summary>واحد فاصله اقساط</summary>
    public enum InstallmentUnit : byte
    {
        Month = 0,
        Day = 1
    }

    /// <summary>خروجی فرمول دلخواه</summary>
    public enum InstallmentFormulaTarget : byte
    {
        TotalInterest = 0,
        Installment = 1
    }

    /// <summary>مازاد مبلغ دریافتی از قسط (به ترتیب کمبو)</summary>
    public enum InstallmentSurplus : byte
    {
        Ask = 0,
        NextInOrder = 1,
        LastBackward = 2,
        Spread = 3
    }

    /// <summary>جریمه تأخیر (به ترتیب کمبو)</summary>
    public enum InstallmentPenalty : byte
    {
        None = 0,
        MonthlyPercent = 1,
        DailyAmount = 2,
        OncePercent = 3
    }

    /// <summary>روش تبدیل فاکتور به اقساط (به ترتیب کمبو)</summary>
    public enum InstallmentEntryMode : byte
    {
        Ask = 0,
        Full = 1,
        Wizard = 2
    }

    /// <summary>نوع پیام اقساط (ستون Kind)</summary>
    public enum InstallmentNotifyKind : byte
    {
        Before = 1,
        DueDay = 2,
        Overdue = 3,
        Manual = 4,
        Receipt = 5,
        Plan = 6
    }

    /// <summary>
    /// کانال ارسال پیام اقساط و نوبت‌ها (ستون Channel). صفر پیامک است و ۱ تا ۳ همان
    /// مقدارهای MessengerChannel که به صف پیام‌رسان می‌روند.
    /// </summary>
    public enum InstallmentChannel : byte
    {
        Sms = 0,
        WhatsApp = MessengerChannel.WhatsApp,
        Telegram = MessengerChannel.Telegram,
        Bale = MessengerChannel.Bale,
        Handoff = 5
    }
}
