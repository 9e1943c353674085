namespace BellaVan.Classes
{
    /// <summary>
    /// وضعیت نوبت (ستون Status). ۱، ۲، ۳ و ۶ همان OccupyingSql است؛ ۴ و ۵ لغو، و ۷ نوبت قبلیِ
    /// جابه‌جا شده.
    /// </summary>
    public enum ApptStatus : byte
    {
        Booked = 1,
        Arrived = 2,
        Done = 3,
        CancelledByClient = 4,
        CancelledByProvider = 5,
        NoShow = 6,
        Moved = 7,
        Reserved = Booked,
        Visited = Arrived
    }

    /// <summary>حالت یک بازه در جدول نوبت‌ها</summary>
    public enum ApptSlotState
    {
        Free,
        Taken,
        Off,
        Past,
        TooFar
    }

    /// <summary>نوع پیام نوبت (ستون Kind در TblApptEvent)</summary>
    public enum ApptNotifyKind : byte
    {
        Confirm = 1,
        Reminder = 2,
        CancelByClient = 3,
        CancelByProvider = 4,
        Move = 5,
        WaitOffer = 6,
        Replaced = 7,
        ProviderNew = 8,
        ProviderAgenda = 9,
        Manual = 10,
        ProviderCancel = 11,
        ProviderMove = 12
    }

    /// <summary>کار ثبت‌شده در تاریخچه نوبت (ستون Action)</summary>
    public enum ApptAction : byte
    {
        Created = 1,
        Edited = 2,
        Moved = 3,
        Status = 4,
        Cancelled = 5,
        Invoiced = 6,
        Replaced = 7,
        Message = 8
    }
}
