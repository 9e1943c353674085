using System;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// بعد از ورود کاربر، اگر خود کاربر «امروز را اول باز کن» را روشن کرده و نوبت داشته
    /// باشد، یک بار یک پیغام می\u200Cدهد و در صورت موافقت، تقویم امروز را باز می\u200Cکند.
    /// </summary>
    internal static class ApptStartup
    {
        public static void Show(IWin32Window owner)
        {
            // Any failure is only logged, so it never blocks login.
            try
            {
                if (!clsOption.ApptEnabled || !clsAccess.Can("appt.open")
                    || !ApptSettings.Load().StartupToday) return;
                // The day comes from the default input date, while the next check uses the clock.
                DateTime today = clsPublic.DefaultInputDate;
                var bookings = clsAppt.Search(today, today, 0,
                    new byte[] { 1, 2 }, null, 0, 0);
                if (bookings.Count == 0) return;                        // امروز کاری نیست
                // Comparing End rather than start lets an appointment already under way count as
                // next; when all have ended, that part is left out of the message.
                var next = bookings.FirstOrDefault(b => b.End > DateTime.Now);
                string msg = "امروز " + ApptUi.Num(bookings.Count) + " " + ApptText.Booking
                           + " باز دارید."
                           + (next == null ? "" : "\n\nنوبت بعدی: "
                                + ApptTime.Text(next.StartMin) + " - " + next.Display
                                + " (" + next.ProviderName + ")")
                           + "\n\nبرنامه\u200Cی امروز باز شود؟";
                if (AppMessageBox.Show(owner, msg, ApptText.Section,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    new frmAppointments { StartDay = today }.Show(owner);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "نوبت\u200Cهای امروز هنگام ورود"); }
        }
    }
}
