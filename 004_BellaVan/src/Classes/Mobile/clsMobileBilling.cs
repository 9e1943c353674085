/*
 * Decides whether a paired phone may use the desktop host, from a per-device subscription answer
 * that a billing server returns and that is cached in memory and in a JSON file. Gate tries the
 * cached status first, briefly repeats a recent denial, and otherwise makes a short inline round
 * trip through Report; Tick and RefreshAsync refresh the same cache from other threads. Report
 * posts the device list, Parse turns the reply into a MobileBillingStatus, and Save writes it out,
 * while Load reads the file at most once, on first access to Current. stateGate guards the cached
 * status and file, and reportGate lets only one server round trip run at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// Server-billed permission for the phone. The desktop caches the server's verdict per device
    /// and refuses phones that the server does not allow for today.
    /// </summary>
    internal static class clsMobileBilling
    {
        /// <summary>
        /// Tick re-reports once the cached status is at least this many minutes old.
        /// </summary>
        private const int ReportMinutes = 5;
        /// <summary>
        /// Minimum gap between Tick's attempts, measured from lastAttemptUtc, which Report stamps
        /// whether or not the attempt succeeds.
        /// </summary>
        private const int RetrySeconds = 60;
        /// <summary>
        /// Timeout for the round trip Gate makes while a phone waits for an answer; the background
        /// paths use 20000 ms instead.
        /// </summary>
        private const int InlineTimeoutMs = 8000;
        /// <summary>
        /// Window in which Gate repeats a fresh denial from the cache without contacting the server
        /// again.
        /// </summary>
        internal static int DenyCacheSeconds = 20;

        public const string NotLicensedMessage = "اپ موبایل در لایسنس این سیستم فعال نیست؛ برای فعال شدن با پشتیبانی آی حساب تماس بگیرید تا کلید فعال‌سازی تازه با تیک اپ موبایل صادر شود.";
        public const string OfflineMessage = "برای بررسی اشتراک گوشی، دسکتاپ باید دست‌کم یک بار به اینترنت وصل شود؛ ارتباط با سرور آی حساب برقرار نشد.";
        public const string NoSubscriptionMessage = "این گوشی هنوز فعال نشده است و به دفتر دسترسی ندارد. برای فعال‌سازی با شرکت (پشتیبانی آی حساب) تماس بگیرید.";
        public const string DeactivatedMessage = "دسترسی این گوشی غیرفعال شده است. برای فعال‌سازی با شرکت (پشتیبانی آی حساب) تماس بگیرید.";

        /// <summary>
        /// Sorts after "9000", so IsPermanent returns true for it.
        /// </summary>
        public const string Forever = "9999-12-31";

        private static readonly object stateGate = new object();
        private static readonly object reportGate = new object();
        /// <summary>
        /// Null until a file load or a report fills it; replaced whole, never edited in place.
        /// </summary>
        private static MobileBillingStatus last;
        /// <summary>
        /// Set by the first Load even when the file is missing or unreadable, so a failed read is
        /// not retried.
        /// </summary>
        private static bool loaded;
        private static DateTime lastAttemptUtc = DateTime.MinValue;
        /// <summary>
        /// Set by Gate only after a fresh server answer still denies a device.
        /// </summary>
        private static DateTime lastDeniedCheckUtc = DateTime.MinValue;

        /// <summary>
        /// A null EnforceOverride means enforced; LicensedOverride replaces the license module
        /// check, and FileOverride replaces the cache file path.
        /// </summary>
        internal static bool? EnforceOverride;
        internal static Func<bool> LicensedOverride;
        internal static string FileOverride;

        /// <summary>True when the until date is at or beyond the year 9000 ('forever').</summary>
        public static bool IsPermanent(string until)
        {
            // Works because until dates are yyyy-MM-dd strings: "9999-12-31" sorts at or after
            // "9000", while any year starting with 1 or 2 sorts before it.
            return !string.IsNullOrEmpty(until) && string.CompareOrdinal(until, "9000") >= 0;
        }

        public static string LastError { get; private set; }

        public static bool Enforced { get { return !EnforceOverride.HasValue || EnforceOverride.Value; } }

        public static bool Licensed
        {
            get
            {
                // Outside enforcement every caller sees the system as licensed.
                if (!Enforced) return true;
                if (LicensedOverride != null) return LicensedOverride();
                return clsLicenseModules.Mobile;
            }
        }

        /// <summary>The billing day the server uses: calendar day in Asia/Tehran, no DST.</summary>
        public static string TehranDay()
        {
            // Fixed +3:30 offset with no DST, so 21:00 UTC becomes 00:30 of the next day. The
            // yyyy-MM-dd form lets until dates be compared with it ordinally.
            return DateTime.UtcNow.AddHours(3.5).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static MobileBillingStatus Current
        {
            get
            {
                // Load runs inside the lock, so the first reader triggers the single file read.
                lock (stateGate) { Load(); return last; }
            }
        }

        public static MobileDeviceSub SubOf(string deviceId)
        {
            MobileBillingStatus s = Current;
            MobileDeviceSub d;
            // Null when there is no status or the server did not list this device.
            return s != null && s.Devices.TryGetValue(deviceId, out d) ? d : null;
        }

        /// <summary>True when this status allows the device for today.</summary>
        public static bool IsActiveToday(MobileBillingStatus status, string deviceId)
        {
            MobileDeviceSub d;
            // An until equal to today still passes, so access lasts through the last listed day.
            // An empty until never passes.
            return status != null && status.Ok && status.Devices.TryGetValue(deviceId, out d)
                && d.Until.Length > 0 && string.CompareOrdinal(d.Until, TehranDay()) >= 0;
        }

        /// <summary>Decides whether the phone may talk to the host. Returns false with a Persian reason.</summary>
        public static bool Gate(MobileDevice device, out string code, out string message)
        {
            code = "ok";
            message = "";
            if (!Enforced) return true;
            if (!Licensed)
            {
                code = "not_licensed";
                message = NotLicensedMessage;
                return false;
            }

            MobileBillingStatus status = Current;
            if (IsActiveToday(status, device.Id)) return true;
            // Shortcut for a phone that was just denied: only when the cache is for today, the
            // server knows the device, and the denial is under DenyCacheSeconds old, so a denied
            // phone does not cause a round trip per request.
            if (status != null && status.Ok && (DateTime.UtcNow - lastDeniedCheckUtc).TotalSeconds < DenyCacheSeconds
                && status.Day == TehranDay() && status.Devices.ContainsKey(device.Id))
                return Deny(status, device.Id, out code, out message);

            bool fetched;
            // Another thread may have refreshed the status while this one waited for the lock, so
            // it is checked again before reporting.
            lock (reportGate)
            {
                status = Current;
                if (IsActiveToday(status, device.Id)) return true;
                // Reports every device of the current book, not only the one asking.
                fetched = Report(clsMobileDevices.ForCurrentBook(), InlineTimeoutMs);
                status = Current;
            }
            if (fetched && status != null)
            {
                if (IsActiveToday(status, device.Id)) return true;
                // Starts the window in which the shortcut above reuses this denial.
                lastDeniedCheckUtc = DateTime.UtcNow;
                return Deny(status, device.Id, out code, out message);
            }

            // The round trip failed, but the cached status still knows the device, so its reason
            // is given instead of the offline message.
            if (status != null && status.Ok && status.Devices.ContainsKey(device.Id))
                return Deny(status, device.Id, out code, out message);

            // No usable answer at all, neither fresh nor cached.
            code = "offline";
            message = OfflineMessage;
            return false;
        }

        private static bool Deny(MobileBillingStatus status, string deviceId, out string code, out string message)
        {
            // Order matters: a license problem wins, then a server block or refusal with the
            // server's own text, and only then a subscription reason.
            if (!status.Licensed)
            {
                code = "not_licensed";
                message = status.Message.Length > 0 ? status.Message : NotLicensedMessage;
                return false;
            }
            if (status.Code == "blocked" || status.Code == "refused")
            {
                code = status.Code;
                message = status.Message;
                return false;
            }

            MobileDeviceSub d;
            // A device that has an until date but is inactive gets DeactivatedMessage; one never
            // given a date gets NoSubscriptionMessage.
            if (status.Devices.TryGetValue(deviceId, out d) && d.Until.Length > 0)
            {
                code = "no_subscription";
                message = DeactivatedMessage;
            }
            else
            {
                code = "no_subscription";
                message = NoSubscriptionMessage;
            }
            return false;
        }

        /// <summary>The phone's subscription announcement.</summary>
        public static JObject PhoneInfo(MobileDevice device)
        {
            // The enforced flag is always sent; until details are added only for a non-empty date
            // that is not permanent.
            JObject o = new JObject { { "enforced", Enforced } };
            MobileDeviceSub d = Enforced ? SubOf(device.Id) : null;
            if (d != null && d.Until.Length > 0 && !IsPermanent(d.Until))
            {
                int left = DaysLeft(d.Until);
                o["until"] = d.Until;
                // Clamped at zero: an until two days past gives left -2, so daysLeft is 0 and low
                // is true.
                o["daysLeft"] = Math.Max(0, left);
                o["low"] = left <= 7;
            }
            return o;
        }

        public static int DaysLeft(string until)
        {
            DateTime a, b;
            // Null or unparsable input gives -1, which SubText shows as inactive.
            if (!DateTime.TryParseExact(until ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out a)
                || !DateTime.TryParseExact(TehranDay(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out b))
                return -1;
            // Both dates parse to midnight, so the difference is whole days: an until equal to
            // today gives 0, tomorrow gives 1.
            return (int)(a - b).TotalDays;
        }

        /// <summary>
        /// Called from the host tick: reports usage when the cached status is missing, from another
        /// day or older than the report interval, at most once per retry interval.
        /// </summary>
        public static void Tick(List<MobileDevice> devices)
        {
            if (!Enforced || !Licensed || devices == null || devices.Count == 0) return;
            MobileBillingStatus s = Current;
            // Reports when the cache is missing, from another Tehran day or older than
            // ReportMinutes, but not sooner than RetrySeconds after the last attempt.
            if ((s == null || s.Day != TehranDay() || (DateTime.UtcNow - s.FetchedAtUtc).TotalMinutes >= ReportMinutes)
                && (DateTime.UtcNow - lastAttemptUtc).TotalSeconds >= RetrySeconds)
                lock (reportGate) { Report(devices, 20000); }
        }

        /// <summary>Background refresh. Never blocks the caller.</summary>
        public static void RefreshAsync(Action done)
        {
            // Runs on a thread pool thread. done is called in the finally block even when nothing
            // was reported or the report threw, and it runs on that pool thread.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    if (Enforced && Licensed) lock (reportGate) { Report(clsMobileDevices.ForCurrentBook(), 20000); }
                }
                catch (Exception ex) { LastError = ex.Message; }
                finally { if (done != null) { done(); } }
            });
        }

        /// <summary>One billing round trip; stores the answer. False on transport failure.</summary>
        private static bool Report(List<MobileDevice> devices, int timeoutMs)
        {
            // Stamped before the credentials check, so even a failed attempt throttles Tick.
            lastAttemptUtc = DateTime.UtcNow;
            string[] creds = clsMobileHost.Credentials();
            if (creds == null)
            {
                LastError = "فعال‌سازی نرم‌افزاری (سریال و کلید) لازم است.";
                return false;
            }
            JArray list = new JArray();
            // A null list sends an empty device array.
            foreach (MobileDevice d in devices ?? new List<MobileDevice>())
                list.Add(new JObject { { "id", d.Id }, { "name", d.Name } });
            try
            {
                // On success the cached status is replaced whole and saved under stateGate; errors
                // from Post or Parse fall through to the catches below.
                MobileBillingStatus status = Parse(clsMobileHost.Post("/api/mobile/host/usage", creds, new JObject { { "devices", list } }, timeoutMs));
                lock (stateGate) { last = status; Save(); }
                LastError = "";
                return true;
            }
            catch (clsMobileHost.ServerRefused ex)
            {
                // Client errors other than 408 and 429 count as a definite answer: the refusal is
                // cached and true is returned, so Gate's Deny gives code "refused" with the
                // server's message. Any other status leaves the cache unchanged and returns false.
                if (ex.Status >= 400 && ex.Status < 500 && ex.Status != 408 && ex.Status != 429)
                {
                    // The server has refused this book: store the refusal as the current answer.
                    lock (stateGate) { last = new MobileBillingStatus { Licensed = true, Code = "refused", Message = ex.Message, Day = TehranDay(), FetchedAtUtc = DateTime.UtcNow }; Save(); }
                    LastError = ex.Message;
                    return true;
                }
                LastError = ex.Message;
                return false;
            }
            catch (Exception ex) { LastError = ex.Message; return false; }
        }

        /// <summary>
        /// Missing fields default to false, zero or empty text; a missing day becomes today's
        /// Tehran day. FetchedAtUtc is now, and Load overwrites it with the saved time.
        /// </summary>
        private static MobileBillingStatus Parse(JObject o)
        {
            MobileBillingStatus s = new MobileBillingStatus
            {
                Licensed = ((bool?)o["licensed"]).GetValueOrDefault(),
                Code = (string)o["code"] ?? "",
                Message = (string)o["message"] ?? "",
                ActivePhones = ((int?)o["activePhones"]).GetValueOrDefault(),
                TrialDays = ((int?)o["trialDays"]).GetValueOrDefault(),
                PanelCode = (string)o["panelCode"] ?? "",
                PanelUrl = (string)o["panelUrl"] ?? "",
                Day = (string)o["day"] ?? TehranDay(),
                FetchedAtUtc = DateTime.UtcNow,
            };
            if (o["devices"] is JArray items)
                foreach (JObject it in items.OfType<JObject>())
                {
                    string id = (string)it["id"] ?? "";
                    // Entries without an id are skipped; for a repeated id the later entry wins.
                    if (id.Length == 0) continue;
                    s.Devices[id] = new MobileDeviceSub { Allowed = ((bool?)it["allowed"]).GetValueOrDefault(), Until = (string)it["until"] ?? "" };
                }
            return s;
        }

        private static string FilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(FileOverride)) return FileOverride;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IHesab", "mobile-billing.json");
            }
        }

        private static void Load()
        {
            // The flag is set before reading, so a missing or corrupt file leaves the cache empty
            // until a report fills it.
            if (loaded) return;
            loaded = true;
            try
            {
                if (File.Exists(FilePath))
                {
                    JObject o = JObject.Parse(File.ReadAllText(FilePath, System.Text.Encoding.UTF8));
                    MobileBillingStatus s = Parse(o);
                    DateTime saved;
                    // A missing or unparsable time gives DateTime.MinValue, so Tick sees the
                    // loaded status as stale.
                    s.FetchedAtUtc = DateTime.TryParse((string)o["fetched"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out saved) ? saved.ToUniversalTime() : DateTime.MinValue;
                    last = s;
                }
            }
            catch (Exception) { }
        }

        private static void Save()
        {
            try
            {
                // Called only from Report while stateGate is held. Write errors are swallowed, so
                // the status in memory stands even when the disk write fails.
                if (last == null) return;
                JArray devices = new JArray();
                foreach (KeyValuePair<string, MobileDeviceSub> kv in last.Devices)
                    devices.Add(new JObject { { "id", kv.Key }, { "allowed", kv.Value.Allowed }, { "until", kv.Value.Until } });
                JObject o = new JObject
                {
                    { "licensed", last.Licensed }, { "code", last.Code }, { "message", last.Message },
                    { "activePhones", last.ActivePhones }, { "trialDays", last.TrialDays },
                    { "panelCode", last.PanelCode }, { "panelUrl", last.PanelUrl }, { "day", last.Day },
                    { "fetched", last.FetchedAtUtc.ToString("o", CultureInfo.InvariantCulture) }, { "devices", devices },
                };
                string path = FilePath;
                // Creates the folder on first save.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, o.ToString(Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8);
            }
            catch (Exception) { }
        }

        public static string PersianDay(string day)
        {
            DateTime d;
            // Returns an empty string for null or unparsable input.
            if (!DateTime.TryParseExact(day ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return "";
            PersianCalendar p = new PersianCalendar();
            // Converts the date to Persian calendar year/month/day, zero-padded, then passes the
            // text through clsDigits.Convert.
            return clsDigits.Convert(string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}", p.GetYear(d), p.GetMonth(d), p.GetDayOfMonth(d)));
        }

        /// <summary>Persian text for a device row in the desktop form.</summary>
        public static string SubText(MobileDeviceSub sub)
        {
            // Checked in order: never asked the server, never activated, permanent, expired or
            // unparsable, else the end date with the days remaining. An until of today shows zero
            // days remaining.
            if (sub == null) return "هنوز از سرور پرسیده نشده";
            if (sub.Until.Length == 0) return "فعال نشده — تماس با شرکت";
            if (IsPermanent(sub.Until)) return "فعال";
            int left = DaysLeft(sub.Until);
            if (left < 0) return "غیرفعال — تماس با شرکت";
            return "تا " + PersianDay(sub.Until) + " (" + clsDigits.Convert(left.ToString(CultureInfo.InvariantCulture)) + " روز مانده)";
        }

        /// <summary>Panel link with the handoff code.</summary>
        public static string PanelLink()
        {
            MobileBillingStatus s = Current;
            // Falls back to the server's /panel address when the status has no panel URL.
            string url = s != null && s.PanelUrl.Length > 0 ? s.PanelUrl : clsMobileHost.ServerUrl + "/panel";
            // The handoff code is escaped and added as a URL fragment.
            return s != null && s.PanelCode.Length > 0 ? url + "#code=" + Uri.EscapeDataString(s.PanelCode) : url;
        }

        public static void OpenPanel()
        {
            try
            {
                string link = PanelLink();
                // Only http and https links are opened; any failure to start the browser is
                // ignored.
                if (link.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || link.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    System.Diagnostics.Process.Start(link);
            }
            catch (Exception) { }
        }
    }
}
