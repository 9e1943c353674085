#pragma warning disable 1591


namespace BellaVan.Classes
{
    // ---------------------------------------------------------------
    // نام پیش‌فرض مفاهیم. کاربر می‌تواند با تنظیمات آن را عوض کند.
    // کد، متن «پزشک» را جایی به کاربر نشان نمی‌دهد؛ همیشه همین
    // نام‌ها را از کلاس زیر می‌خواند.
    // ---------------------------------------------------------------
    internal static class ApptText
    {
        /// <summary>
        /// Each read goes through ApptSettings.Current, so a renamed label appears once the
        /// settings cache refreshes.
        /// </summary>
        public static string Booking  { get { return ApptSettings.Current.BookingLabel; } }
        public static string Provider { get { return ApptSettings.Current.ProviderLabel; } }
        public static string Client   { get { return ApptSettings.Current.ClientLabel; } }

        /// <summary>جمع ساده با «ها».</summary>
        public static string Plural(string label)
        {
            // A null or empty label gives an empty string rather than the bare plural suffix.
            return string.IsNullOrEmpty(label) ? "" : label + "‌ها";
        }

        public static string Bookings  { get { return Plural(Booking); } }
        public static string Providers { get { return Plural(Provider); } }
        public static string Clients   { get { return Plural(Client); } }

        /// <summary>نام بخش، مانند «نوبت‌دهی».</summary>
        public static string Section { get { return Booking + "‌دهی"; } }
    }
}
