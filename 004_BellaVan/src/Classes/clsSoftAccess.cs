/*
 * Keeps an open or closed access flag for the soft version, per serial, in the current user's
 * registry, next to a tag from clsLicenseKey.LockGuaranteeMac; an entry whose serial, state or tag
 * doesn't match reads as unknown. Gate reads this cached flag first. Unless the flag holds "0",
 * Gate lets the program go on at once and starts one background Check to refresh the cache from
 * the server. Only a cached "0" makes Gate ask the server directly and repeat a Retry/Cancel
 * prompt until access is open, the answer is unknown, or the user cancels.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// دسترسی نسخهٔ نرم: وضعیت باز یا بستهٔ دسترسی را از سرور می‌گیرد
    /// و در رجیستری نگه می‌دارد (۱ = باز، ۰ = بسته).
    /// </summary>
    internal static class clsSoftAccess
    {
        private const string RegPath = @"Software\NorroraSetting";

        /// <summary>
        /// Yields "1" or "0" only when the serial is non-empty, the stored serial matches, the
        /// state is one of those two values and the stored tag equals the recomputed one; a missing
        /// key, any mismatch or a registry exception all give "".
        /// </summary>
        private static string Stored(string serial)
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegPath))
                {
                    if (key == null || string.IsNullOrEmpty(serial)) return "";
                    string s = key.GetValue("SoftAccessSerial", "") as string;
                    string a = key.GetValue("SoftAccessState", "") as string;
                    string mac = key.GetValue("SoftAccessMac", "") as string;
                    if (s != serial || (a != "1" && a != "0") ||
                        mac != clsLicenseKey.LockGuaranteeMac(serial, "softaccess", a)) return "";
                    return a;
                }
            }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// The "softaccess" argument must match the one Stored passes, or every entry written here
        /// would read back as "".
        /// </summary>
        private static void Store(string serial, bool open)
        {
            string a = open ? "1" : "0";
            using (var key = Registry.CurrentUser.CreateSubKey(RegPath))
            {
                key.SetValue("SoftAccessSerial", serial);
                key.SetValue("SoftAccessState", a);
                key.SetValue("SoftAccessMac", clsLicenseKey.LockGuaranteeMac(serial, "softaccess", a));
            }
        }

        // نتیجه: open / closed / offline / unknown
        private static string Check(string serial)
        {
            // With no serial, or a server URL that is neither absolute HTTPS nor loopback, no
            // request is sent and Gate treats the result as a pass.
            if (string.IsNullOrEmpty(serial) ||
                !Uri.TryCreate(clsSoftLock.ServerUrl, UriKind.Absolute, out Uri target) ||
                (target.Scheme != Uri.UriSchemeHttps && !target.IsLoopback))
                return "unknown";
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                var payload = new JObject();
                payload["serial"] = serial;
                payload["machineCode"] = clsSoftLock.MachineCode();
                byte[] data = Encoding.UTF8.GetBytes(payload.ToString());
                var request = (HttpWebRequest)WebRequest.Create(
                    clsSoftLock.ServerUrl.TrimEnd('/') + "/api/license/access");
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Timeout = 8000;
                request.ReadWriteTimeout = 8000;
                request.AllowAutoRedirect = false;
                request.UserAgent = "IHesab";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                string text;
                using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                JObject j = JObject.Parse(text);
                // A reply without ok true leaves the cache as it was; a reply missing "blocked"
                // counts as open.
                if (!(j.Value<bool?>("ok") ?? false)) return "unknown";
                bool blocked = j.Value<bool?>("blocked") ?? false;
                Store(serial, !blocked);
                return blocked ? "closed" : "open";
            }
            catch (WebException wex)
            {
                // A WebException that carries an HTTP response means the server answered with an
                // error status, which maps to unknown and lets Gate pass; only failures with no
                // response map to offline, as do JSON or registry errors caught below.
                return wex.Response is HttpWebResponse ? "unknown" : "offline";
            }
            catch (Exception) { return "offline"; }
        }

        // همگام‌سازی پس‌زمینه
        private static System.Threading.Tasks.Task background;

        /// <summary>
        /// دروازهٔ دسترسی: فقط اگر قبلاً بسته ثبت شده باشد مسدود می‌کند.
        /// </summary>
        public static bool Gate(string serial)
        {
            // An empty serial is never gated.
            if (string.IsNullOrEmpty(serial)) return true;
            // For example, on a first run Stored gives "", so the program starts; if the
            // background Check then stores "0", the next Gate call takes the blocking path.
            if (Stored(serial) != "0")
            {
                // کش آنی + همگام‌سازی پس‌زمینه
                if (background == null)
                    background = System.Threading.Tasks.Task.Run(() =>
                    {
                        try { Check(serial); } catch (Exception) { }
                    });
                return true;
            }
            while (true)
            {
                string r = Check(serial);
                // Closed and offline both keep the prompt up; offline only adds the connectivity
                // note.
                if (r == "open" || r == "unknown") return true;
                DialogResult d = AppMessageBox.Show(
                    "سریال " + serial +
                    "\n\nدسترسی این برنامه توسط شرکت بسته شده است.\n" +
                    "برای باز شدن با شرکت تماس بگیرید و بعد «تلاش دوباره» را بزنید." +
                    (r == "offline"
                        ? "\n\n(برای دیدن باز شدن دسترسی، اینترنت لازم است؛ ارتباط با سرور آی حساب برقرار نشد.)"
                        : ""),
                    "دسترسی بسته است", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                // Cancel, or closing the dialog, returns false to the caller.
                if (d != DialogResult.Retry) return false;
            }
        }
    }
}
