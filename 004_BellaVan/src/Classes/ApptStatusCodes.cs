namespace BellaVan.Classes
{
    /// <summary>کد هر وضعیت نوبت به صورت byte، همان مقداری که ستون Status نگه می‌دارد</summary>
    public static partial class ApptStatusInfo
    {
        public const byte Booked = (byte)ApptStatus.Booked;
        public const byte Arrived = (byte)ApptStatus.Arrived;
        public const byte Done = (byte)ApptStatus.Done;
        public const byte CancelledByClient = (byte)ApptStatus.CancelledByClient;
        public const byte CancelledByProvider = (byte)ApptStatus.CancelledByProvider;
        public const byte NoShow = (byte)ApptStatus.NoShow;
        public const byte Moved = (byte)ApptStatus.Moved;
    }
}
