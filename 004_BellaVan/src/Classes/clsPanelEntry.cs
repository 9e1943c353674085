/*
 * Gets a signed entry ticket for the purchase and recharge panel from the license server and opens
 * the panel in the browser. OpenAsync checks for the main user and then runs TryBuildUrl on a
 * worker thread. TryBuildUrl picks the lock identity, soft lock first and the printer-index pair
 * otherwise, and signs a canonical string with HMAC-SHA256 keyed by that lock's secret. It posts
 * the result as JSON to /api/panel/ticket and puts the returned ticket into a URL fragment. The
 * outcome is passed back to the owner's UI thread, where the browser opens, the fallback runs or
 * the error is shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    // صدور بلیت ورود به پنل خرید و شارژ روی سرور آی حساب.
    // پنل فقط برای کاربر اصلی برنامه باز می‌شود.
    internal static class clsPanelEntry
    {
        /// <summary>پیام برای کاربر غیراصلی.</summary>
        public const string NotMainUserMessage = "ورود به پنل خرید و شارژ فقط برای کاربر اصلی برنامه ممکن است.";

        // آیا کاربر جاری کاربر اصلی برنامه است
        public static bool IsMainUser()
        {
            // Any exception from the access check counts as not being the main user, so a failing
            // check denies entry.
            try { return clsAccess.IsMainUser(clsPublic.shortUserID); } catch (Exception) { return false; }
        }

        private static string Digits(string text)
        {
            // Null becomes empty before normalizing and the result is trimmed, so a missing value
            // gives length 0 in the lock checks below.
            return clsLicenseKey.NormalizeDigits(text ?? string.Empty).Trim();
        }

        private static string Hex(byte[] bytes)
        {
            // Each byte becomes two lowercase hex digits; for example, 0x0A appends "0a", and the
            // 12 nonce bytes give 24 characters.
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        // امضای HMAC درخواست بلیت پنل.
        internal static string Sign(string key, string kind, string serial, string machine, long ts, string nonce)
        {
            // The server can only verify the proof if it rebuilds this exact string, with the same
            // prefix, field order and separators. In the printer-index case, machine is empty, so
            // the string looks like "panel|tiny|42||1000|ab" with two bars in a row.
            string canonical = "panel|" + kind + "|" + serial + "|" + machine + "|" + ts + "|" + nonce;
            using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
                return Hex(h.ComputeHash(Encoding.UTF8.GetBytes(canonical)));
        }

        //------------------------------------------------------------------------------------
        /// <summary>
        /// بلیت ورود به پنل را از سرور می‌گیرد و آدرس پنل را می‌سازد؛ در خطا متن قابل نمایش برمی‌گرداند.
        /// </summary>
        public static bool TryBuildUrl(out string url, out string error)
        {
            url = string.Empty;
            error = string.Empty;

            // machine stays empty unless the soft lock is chosen.
            string kindName, serial, machine = string.Empty, key;
            // قفل نرم‌افزاری یا قفل سخت‌افزاری
            try
            {
                string s, m, k;
                clsSoftLock.ReadStored(out s, out m, out k);
                // The soft lock is used only when it is active and both stored values still
                // contain characters after normalizing. The key keeps only the digit characters of
                // the m value.
                if (clsSoftLock.Active && Digits(s).Length > 0 && Digits(m).Length > 0)
                {
                    kindName = "soft"; serial = Digits(s);
                    machine = clsSoftLock.MachineCode();
                    key = new string(Array.FindAll(Digits(m).ToCharArray(), char.IsDigit));
                }
                else if (!string.IsNullOrWhiteSpace(Convert.ToString(clsPrinterProperty.PrinterIndexMain))
                    && !string.IsNullOrWhiteSpace(Convert.ToString(clsPrinterProperty.PrinterIndex1)))
                {
                    kindName = "tiny"; serial = Digits(Convert.ToString(clsPrinterProperty.PrinterIndexMain));
                    key = Digits(Convert.ToString(clsPrinterProperty.PrinterIndex1));
                }
                else { error = "قفل برنامه شناسایی نشد؛ پنل فقط برای نسخه دارای قفل (نرم\u200Cافزاری یا سخت\u200Cافزاری) باز می\u200Cشود."; return false; }
            }
            catch (Exception) { error = "اطلاعات قفل خوانده نشد."; return false; }

            string server = clsSoftLock.ServerUrl;
            Uri host;
            // Rejects relative or unparsable addresses and any scheme other than https. A loopback
            // host is the one case allowed to use plain http.
            if (!Uri.TryCreate(server, UriKind.Absolute, out host) || (host.Scheme != Uri.UriSchemeHttps && !host.IsLoopback))
            {
                error = "آدرس سرور لایسنس امن (https) نیست.";
                return false;
            }

            // هر درخواست زمان و nonce تازه دارد.
            long ts = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            byte[] nb = new byte[12];
            using (var r = RandomNumberGenerator.Create()) r.GetBytes(nb);
            string nonce = Hex(nb);

            JObject body = new JObject();
            body["kind"] = kindName;
            body["serial"] = serial;
            body["machine"] = machine;
            body["ts"] = ts;
            body["nonce"] = nonce;
            // The proof covers exactly the fields sent beside it, so changing any of them without
            // the key makes the signature mismatch.
            body["proof"] = Sign(key, kindName, serial, machine, ts, nonce);
            byte[] payload = Encoding.UTF8.GetBytes(body.ToString());

            try
            {
                // Adds TLS 1.2 to the process-wide protocol set without removing the protocols
                // already enabled.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(server.TrimEnd('/') + "/api/panel/ticket");
                req.Method = "POST";
                req.ContentType = "application/json; charset=utf-8";
                req.Timeout = 12000; req.ReadWriteTimeout = 12000;
                req.AllowAutoRedirect = false;
                req.UserAgent = "IHesab";
                req.ContentLength = payload.Length;
                using (Stream writer = req.GetRequestStream()) writer.Write(payload, 0, payload.Length);
                string raw;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    raw = reader.ReadToEnd();
                // A missing ticket field yields null and is reported as an invalid reply. A body
                // that is not JSON falls to the general catch with the connectivity message.
                string ticket = (string)JObject.Parse(raw)["ticket"];
                if (string.IsNullOrEmpty(ticket)) { error = "جواب سرور نامعتبر بود."; return false; }
                // The ticket goes in the fragment after "#", escaped with EscapeDataString.
                url = server.TrimEnd('/') + "/panel#ticket=" + Uri.EscapeDataString(ticket);
                return true;
            }
            catch (WebException ex)
            {
                // HTTP error statuses land here, and the server's JSON "message" is shown when one
                // exists.
                error = ReadError(ex);
                return false;
            }
            catch (Exception) { error = "ارتباط با سرور برقرار نشد؛ اینترنت را بررسی کنید."; return false; }
        }

        private static string ReadError(WebException ex)
        {
            try
            {
                // With no response, a non-JSON body or an empty message, the generic connectivity
                // text is returned. Read and parse exceptions are swallowed.
                if (ex.Response != null)
                    using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                    {
                        JObject err = JObject.Parse(reader.ReadToEnd());
                        string msg = (string)err["message"];
                        if (!string.IsNullOrEmpty(msg)) return msg;
                    }
            }
            catch (Exception) { }
            return "ارتباط با سرور برقرار نشد؛ اینترنت را بررسی کنید.";
        }

        //------------------------------------------------------------------------------------
        // بلیت را در پس‌زمینه می‌گیرد و مرورگر را باز می‌کند.
        public static void OpenAsync(Control owner, Action fallback)
        {
            // A non-main user only sees the notice; no network request is made.
            if (!IsMainUser())
            {
                AppMessageBox.Show(NotMainUserMessage, "پنل خرید و شارژ", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Runs on the thread pool so the 12-second request timeouts never block the UI thread.
            Task.Run(() =>
            {
                string url, error;
                bool ok = TryBuildUrl(out url, out error);
                Action ui = () =>
                {
                    if (ok)
                    {
                        try { clsPublic.OpenUrl(url); }
                        catch (Exception) { AppMessageBox.Show("مرورگر باز نشد.", "پنل خرید و شارژ", MessageBoxButtons.OK, MessageBoxIcon.Information); }
                    }
                    else if (fallback != null) fallback();
                    else AppMessageBox.Show(error, "پنل خرید و شارژ", MessageBoxButtons.OK, MessageBoxIcon.Information);
                };
                try
                {
                    // BeginInvoke queues the action on the owner's UI thread. If the owner is
                    // null, disposed or has no handle, the action runs on the worker thread
                    // instead. Exceptions from either path are swallowed.
                    if (owner != null && !owner.IsDisposed && owner.IsHandleCreated) owner.BeginInvoke(ui);
                    else ui();
                }
                catch (Exception) { }
            });
        }
    }
}
