using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// گارانتی زمانی قفل: ۳۶۵ روز از تاریخ فعال‌سازی.
    /// بعد از آن فقط با کد تمدید (دستی یا آنلاین) تمدید می‌شود؛
    /// تمدید روی تاریخ پایان فعلی جمع می‌خورد.
    /// </summary>
    internal static class clsLockGuarantee
    {
        /// <summary>
        /// This is a count of calendar days added to the start day. Three hundred sixty-five days
        /// after start is the end day.
        /// </summary>
        public const int GuaranteeDays = 365;

        /// <summary>از چند روز مانده به پایان، پنجرهٔ تمدید نمایش داده می‌شود.</summary>
        public const int WarnDays = 5;

        private const string RegPath = @"Software\NorroraSetting";

        // همیشه میلادی و با قالب یکسان (نه فرهنگ ویندوز)
        private const string DayFormat = "yyyy-MM-dd";

        /// <summary>
        /// Storing and MAC checking both use this exact text, so the format must stay the same or
        /// existing MACs stop matching.
        /// </summary>
        public static string Format(DateTime day) =>
            day.ToString(DayFormat, CultureInfo.InvariantCulture);

        private static bool TryParseDay(string text, out DateTime day)
        {
            return DateTime.TryParseExact(text ?? "", DayFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out day);
        }

        // شمارندهٔ خطا و قفل موقت برای جلوگیری از تلاش پشت‌سرهم
        private static int failures;
        private static DateTime blockedUntil = DateTime.MinValue;

        /// <summary>
        /// An empty string stands for no serial. RenewByCode rejects it, and TryLoad returns false
        /// for it.
        /// </summary>
        private static string Serial => clsPrinterProperty.PrinterIndexMain ?? "";

        public static bool TryLoad(string serial, out DateTime start, out DateTime end)
        {
            start = end = DateTime.MinValue;
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegPath))
                {
                    if (key == null || string.IsNullOrEmpty(serial)) return false;
                    string storedSerial = key.GetValue("LockGuaranteeSerial", "") as string;
                    string startText = key.GetValue("LockGuaranteeStart", "") as string;
                    string endText = key.GetValue("LockGuaranteeEnd", "") as string;
                    string mac = key.GetValue("LockGuaranteeMac", "") as string;
                    // A serial from another lock, a missing MAC or an edited start or end all fail
                    // here. Resolve then falls back to the service date.
                    if (storedSerial != serial || string.IsNullOrEmpty(mac) ||
                        mac != clsLicenseKey.LockGuaranteeMac(serial, startText, endText))
                        return false;
                    return TryParseDay(startText, out start) && TryParseDay(endText, out end);
                }
            }
            catch (Exception) { return false; }
        }

        private static void Store(string serial, DateTime start, DateTime end)
        {
            string startText = Format(start);
            string endText = Format(end);
            using (var key = Registry.CurrentUser.CreateSubKey(RegPath))
            {
                key.SetValue("LockGuaranteeSerial", serial);
                key.SetValue("LockGuaranteeStart", startText);
                key.SetValue("LockGuaranteeEnd", endText);
                key.SetValue("LockGuaranteeMac", clsLicenseKey.LockGuaranteeMac(serial, startText, endText));
            }
        }

        /// <summary>
        /// هنگام موفقیت فعال‌سازی صدا زده می‌شود؛ فقط اگر تاریخی ثبت نشده باشد، از امروز ثبت می‌کند.
        /// </summary>
        public static void OnActivated(string serial)
        {
            try
            {
                // A valid stored period is never overwritten, so activating again does not restart
                // the 365 days.
                if (TryLoad(serial, out _, out _)) return;
                DateTime today = DateTime.Today;
                Store(serial, today, today.AddDays(GuaranteeDays));
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت تاریخ فعال‌سازی قفل");
            }
        }

        /// <summary>
        /// تاریخ شروع و پایان گارانتی. برای قفل‌هایی که تاریخِ فعال‌سازی ثبت‌شده
        /// ندارند، تاریخ شروع از «تاریخ خدمات» قفل محاسبه می‌شود.
        /// </summary>
        public static bool Resolve(out DateTime start, out DateTime end)
        {
            // The fallback period is computed each time and is never stored.
            if (TryLoad(Serial, out start, out end)) return true;
            start = end = DateTime.MinValue;
            string serviceText = clsPrinterProperty.PrinterDateOfService;
            if (string.IsNullOrWhiteSpace(serviceText)) return false;
            // The current culture is tried first, then the invariant culture. For example, a
            // service day 10 days ago gives an end 355 days from today.
            if (!DateTime.TryParse(serviceText, out DateTime service) &&
                !DateTime.TryParse(serviceText, CultureInfo.InvariantCulture, DateTimeStyles.None, out service))
                return false;
            start = service.Date;
            end = start.AddDays(GuaranteeDays);
            return true;
        }

        /// <summary>روز باقی‌مانده تا پایان گارانتی؛ نال یعنی تاریخ قابل تعیین نیست.</summary>
        public static int? DaysLeft()
        {
            if (!Resolve(out DateTime _, out DateTime end)) return null;
            // The result goes negative after expiry. An end date of yesterday gives -1.
            return (int)(end.Date - DateTime.Today).TotalDays;
        }

        /// <summary>آیا پنجرهٔ تمدید باید نمایش داده شود.</summary>
        public static bool NeedsRenewalWindow()
        {
            // نسخهٔ نرم (قفل آنلاین) به سیستم گارانتی قفل کاری ندارد
            if (clsSoftLock.Active) return false;
            int? left = DaysLeft();
            // Any value of 5 or less shows the window, including expired periods.
            return left != null && left.Value <= WarnDays;
        }

        /// <summary>
        /// تمدید با کد و تعداد روز. نال یعنی موفق؛ در غیر این صورت متن خطا برمی‌گردد.
        /// </summary>
        public static string RenewByCode(int days, string code, out DateTime newEnd)
        {
            newEnd = DateTime.MinValue;
            if (DateTime.Now < blockedUntil)
                return "تلاش‌های ناموفق زیاد بود؛ " +
                       Math.Max(1, (int)Math.Ceiling((blockedUntil - DateTime.Now).TotalMinutes)) +
                       " دقیقهٔ دیگر دوباره امتحان کنید.";

            string serial = Serial;
            if (serial.Length == 0 || !Resolve(out DateTime start, out DateTime currentEnd))
                return "تاریخ گارانتی این قفل در دسترس نیست.";

            // محدودهٔ معقول تا از باز کردن دائمی قفل جلوگیری شود
            if (days < 1 || days > 3660)
                return "تعداد روز باید بین ۱ تا ۳۶۶۰ باشد.";

            // The current end date is part of the check. Once a renewal moves the end, the same
            // arguments are checked against the new end.
            if (!clsLicenseKey.VerifyLockRenewalCode(serial, days, Format(currentEnd), code))
            {
                System.Threading.Thread.Sleep(800);
                // Every failure waits 800 ms. The fifth failure in a row resets the count and
                // blocks renewals for 5 minutes. Both counters are static and last only for this
                // process.
                if (++failures >= 5)
                {
                    failures = 0;
                    blockedUntil = DateTime.Now.AddMinutes(5);
                }
                return "تعداد روز یا کد تمدید درست نیست، یا این کد قبلاً استفاده شده است.";
            }

            failures = 0;
            // تمدید از امروز (اگر گارانتی هنوز تمام نشده، از پایان فعلی جمع می‌خورد)
            DateTime baseDate = currentEnd.Date > DateTime.Today ? currentEnd.Date : DateTime.Today;
            newEnd = baseDate.AddDays(days);
            Store(serial, start, newEnd);
            return null;
        }

        /// <summary>آدرس صفحهٔ تمدید آنلاین سرور با سریال همین قفل؛ نال اگر آدرس سرور امن نباشد.</summary>
        public static string OnlineRenewUrl()
        {
            // Only https is accepted here. Sync also allows a loopback address.
            if (!Uri.TryCreate(clsSoftLock.ServerUrl, UriKind.Absolute, out Uri target) ||
                target.Scheme != Uri.UriSchemeHttps) return null;
            return clsSoftLock.ServerUrl.TrimEnd('/') + "/renew?serial=" + Uri.EscapeDataString(Serial);
        }

        /// <summary>
        /// همگام‌سازی با سرور؛ اگر پایان گارانتی جلو رفته باشد true و تاریخ پایان جدید برمی‌گردد.
        /// </summary>
        public static bool RefreshFromServer(out DateTime newEnd)
        {
            newEnd = DateTime.MinValue;
            // When nothing was stored before, any valid end saved by the sync counts as an
            // advance.
            bool had = TryLoad(Serial, out _, out DateTime oldEnd);
            // The state Sync returns is ignored here. Only the stored end date decides the result.
            try { Sync(Serial, clsPrinterProperty.PrinterIndex1); }
            catch (Exception) { return false; }
            // اگر پایان گارانتی جلو نرفته باشد false
            if (!TryLoad(Serial, out _, out DateTime end) || (had && end <= oldEnd)) return false;
            newEnd = end;
            return true;
        }

        /// <summary>
        /// کار همگام‌سازی پس‌زمینه که StartSync شروع کرده است.
        /// </summary>
        public static System.Threading.Tasks.Task SyncTask => syncTask;
        private static System.Threading.Tasks.Task syncTask;

        public static System.Threading.Tasks.Task StartSync(string serial, string code1)
        {
            // Only the first call starts a task. Later calls get that same task, whatever
            // arguments they pass.
            if (syncTask == null)
                syncTask = System.Threading.Tasks.Task.Run(() =>
                {
                    // Exceptions are swallowed, so the task never ends faulted.
                    try { Sync(serial, code1); } catch (Exception) { }
                });
            return syncTask;
        }

        /// <summary>آخرین مجوز دریافت‌شده از سرور: ۱ مجاز / ۰ بسته / '' نامشخص.</summary>
        public static string StoredApproval(string serial)
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegPath))
                {
                    if (key == null || string.IsNullOrEmpty(serial)) return "";
                    string s = key.GetValue("LockApprovalSerial", "") as string;
                    string a = key.GetValue("LockApprovalState", "") as string;
                    string mac = key.GetValue("LockApprovalMac", "") as string;
                    // Only "1" or "0" with a matching MAC for this serial counts. Anything else
                    // reads as unknown.
                    if (s != serial || (a != "1" && a != "0") ||
                        mac != clsLicenseKey.LockGuaranteeMac(serial, "approval", a)) return "";
                    return a;
                }
            }
            catch (Exception) { return ""; }
        }

        private static void StoreApproval(string serial, bool approved)
        {
            string a = approved ? "1" : "0";
            using (var key = Registry.CurrentUser.CreateSubKey(RegPath))
            {
                key.SetValue("LockApprovalSerial", serial);
                key.SetValue("LockApprovalState", a);
                key.SetValue("LockApprovalMac", clsLicenseKey.LockGuaranteeMac(serial, "approval", a));
            }
        }

        /// <summary>
        /// دروازهٔ دسترسیِ بسته‌شده توسط شرکت: اگر آخرین مجوز ثبت‌شده بسته باشد،
        /// تا باز شدن دسترسی یا انصراف کاربر دوباره تلاش می‌کند.
        /// </summary>
        /// <param name="serial">سریال دستگاه</param>
        /// <param name="code1">کد قفل</param>
        public static bool ApprovalGate(string serial, string code1)
        {
            // Only a stored "0" blocks. An unknown or open state lets startup go on without any
            // network call.
            if (string.IsNullOrEmpty(serial) || StoredApproval(serial) != "0") return true;
            while (true)
            {
                string state;
                try { state = Sync(serial, code1); } catch (Exception) { state = "offline"; }
                // Approved, notfound, unsold and skip all let startup continue. Only pending and
                // offline keep the prompt.
                if (state != "pending" && state != "offline") return true;
                DialogResult r = AppMessageBox.Show(
                    "شمارهٔ قفل " + serial +
                    "\n\nدسترسی این برنامه توسط شرکت بسته شده است.\n" +
                    "برای باز شدن با شرکت تماس بگیرید و بعد «تلاش دوباره» را بزنید." +
                    (state == "offline"
                        ? "\n\n(برای دیدن باز شدن دسترسی، اینترنت لازم است؛ ارتباط با سرور آی حساب برقرار نشد.)"
                        : ""),
                    "دسترسی بسته است", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                if (r != DialogResult.Retry) return false;
            }
        }

        /// <summary>وضعیت قفل را از سرور می‌گیرد: approved / pending / notfound / unsold / offline / skip.</summary>
        private static string Sync(string serial, string code1)
        {
            string baseUrl = clsSoftLock.ServerUrl;
            // No request is sent when either input is empty or the server is neither https nor
            // loopback.
            if (string.IsNullOrEmpty(serial) || string.IsNullOrEmpty(code1) ||
                !Uri.TryCreate(baseUrl, UriKind.Absolute, out Uri target) ||
                (target.Scheme != Uri.UriSchemeHttps && !target.IsLoopback))
                return "skip";

            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            var payload = new JObject();
            payload["serial"] = serial;
            payload["code1"] = code1;
            byte[] data = Encoding.UTF8.GetBytes(payload.ToString());
            var request = (HttpWebRequest)WebRequest.Create(baseUrl.TrimEnd('/') + "/api/locks/status");
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Timeout = 8000;
            request.ReadWriteTimeout = 8000;
            // Redirects are not followed, so the request goes only to the configured server.
            request.AllowAutoRedirect = false;
            request.UserAgent = "IHesab";
            request.ContentLength = data.Length;
            string text;
            using (System.IO.Stream stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            // Only the wait for a response is guarded here. Failures while sending propagate to
            // the caller, and every caller catches them.
            try
            {
                using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
                using (var reader = new System.IO.StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
            }
            catch (WebException wex)
            {
                // پاسخ 404 سرور یعنی قفل پیدا نشد؛ سایر خطاها offline
                var resp = wex.Response as HttpWebResponse;
                // A 404 means the lock was not found. Every other HTTP error or network failure
                // counts as offline.
                return resp != null && resp.StatusCode == HttpStatusCode.NotFound ? "notfound" : "offline";
            }
            JObject j = JObject.Parse(text);
            if (!(j.Value<bool?>("ok") ?? false)) return "notfound";
            if (j.Value<string>("status") != "sold") return "unsold";
            // A missing "approved" field counts as approved.
            bool approved = j.Value<bool?>("approved") ?? true;
            // Approval is saved before the dates are checked, so it is kept even when the dates
            // are missing.
            StoreApproval(serial, approved);

            string state = approved ? "approved" : "pending";
            // A missing date, or one not in yyyy-MM-dd form, leaves the stored guarantee
            // unchanged.
            if (!TryParseDay(j.Value<string>("soldAt"), out DateTime soldAt) ||
                !TryParseDay(j.Value<string>("guaranteeEnd"), out DateTime end)) return state;

            // پایان گارانتی هرگز کوتاه‌تر از پایان فعلی ذخیره نمی‌شود
            DateTime saveEnd = TryLoad(serial, out _, out DateTime currentEnd) && currentEnd > end
                ? currentEnd : end;
            Store(serial, soldAt, saveEnd);
            return state;
        }
    }
}
