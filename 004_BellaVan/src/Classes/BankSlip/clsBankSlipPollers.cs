using System;
using System.Data.SqlClient;
using System.Transactions;
using System.Threading;

namespace BellaVan.Classes.BankSlip
{
    /// <summary>
    /// ناظر: هر ۱۵ ثانیه پیام‌های تازه‌ی روبیکا و واتس‌اپ را می‌کشد و به فیش تبدیل می‌کند؛
    /// هر تیک فقط وقتی اجرا می‌شود که تیک قبلی تمام شده باشد.
    /// </summary>
    internal static class clsBankSlipPollers
    {
        /// <summary>
        /// Held in a static field so the timer stays alive for the life of the process.
        /// </summary>
        private static Timer timer;
        private static int running;

        public static void Start()
        {
            // Later calls keep the first timer.
            if (timer != null) return;
            // The first tick comes 30 s after start, then every 15 s.
            timer = new Timer(_ => Tick(), null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(15));
        }

        private static DateTime nextWhatsApp = DateTime.MinValue, nextRubika = DateTime.MinValue;

        private static void Tick()
        {
            // The flag is set and the old value read in one step, so overlapping ticks leave at
            // once.
            if (Interlocked.Exchange(ref running, 1) == 1) return; // تیک قبلی هنوز تمام نشده
            try
            {
                if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
                MessengerSettings s = clsMessenger.Load();
                if (!s.SlipEnabled) return;
                if (DateTime.Now >= nextRubika && clsBankSlipRubika.Available(s))
                {
                    // The claim gap of 6 s is shorter than the 15 s tick. Across machines, only
                    // one can claim within any 6 s window.
                    nextRubika = DateTime.Now.AddSeconds(8);
                    if (ClaimTurn(4, 6))
                    {
                        try { clsBankSlipRubika.Poll(s); }
                        catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فیش از روبیکا"); }
                    }
                }
                if (DateTime.Now >= nextWhatsApp && clsBankSlipWhatsApp.Available(s))
                {
                    nextWhatsApp = DateTime.Now.AddSeconds((double)s.SlipWhatsAppSeconds);
                    // The gap is 5 s below this machine's own interval. With 60 s it becomes 55,
                    // so timer drift does not make a machine's own previous claim block it.
                    if (ClaimTurn(1, s.SlipWhatsAppSeconds - 5))
                    {
                        try { clsBankSlipWhatsApp.Poll(s); }
                        catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فیش از واتس‌اپ"); }
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "کشیدن فیش از پیام‌رسان");
            }
            finally
            {
                // Released in finally so that an exception cannot leave polling stopped for good.
                Interlocked.Exchange(ref running, 0);
            }
        }

        /// <summary>
        /// آیا نوبتِ کشیدن این کانال است؟ زمان آخرین کشیدن هر کانال در دیتابیس مشترک
        /// ثبت می‌شود تا چند ماشین هم‌زمان یک کانال را نخوانند.
        /// </summary>
        private static bool ClaimTurn(byte channel, int gapSeconds)
        {
            try
            {
                // مستقل از تراکنش جاری
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection c = new SqlConnection(clsPublic.strConnectionString))
                {
                    c.Open();
                    clsMessengerOutbox.EnsureSchema();
                    using (SqlCommand cmd = new SqlCommand(
                        "IF NOT EXISTS (SELECT 1 FROM dbo.TblMessengerBot WHERE Channel = @c) INSERT INTO dbo.TblMessengerBot (Channel) VALUES (@c); UPDATE dbo.TblMessengerBot SET PollTime = GETDATE() WHERE Channel = @c AND (PollTime IS NULL OR PollTime < DATEADD(second, -@gap, GETDATE()))", c))
                    {
                        cmd.Parameters.Add("@c", System.Data.SqlDbType.TinyInt).Value = channel;
                        // The gap is never below 3 s, even if the configured interval is 8 s or
                        // less.
                        cmd.Parameters.Add("@gap", System.Data.SqlDbType.Int).Value = Math.Max(3, gapSeconds);
                        return cmd.ExecuteNonQuery() > 0;
                    }
                }
            }
            catch (Exception)
            {
                // If the turn table cannot be reached, every machine polls.
                return true; // در خطا، کشیدن متوقف نشود
            }
        }
    }
}
