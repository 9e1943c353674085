using System;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// A phone's enrolment with the company's server, which lets it reach this host from outside
    /// the local network. The server hands out a one-use token that goes into the pairing QR, and
    /// is told when a phone is cut off. Both go through clsMobileHost.Post with the soft licence's
    /// credentials; without them there is nothing to enrol with and pairing stays local.
    /// </summary>
    internal static class clsMobileAuth
    {
        private const int TimeoutMs = 15000;

        /// <summary>The pairing QR carries a server token: only when this computer has soft-licence credentials.</summary>
        public static bool PermitEnforced
        {
            get { return clsMobileHost.Credentials() != null; }
        }

        /// <summary>Asks the server for a fresh enrolment token of the device; the answer holds it under "token".</summary>
        public static JObject EnrollOnServer(MobileDevice device)
        {
            var body = new JObject { { "id", device.Id }, { "name", device.Name }, { "book", device.Book } };
            return clsMobileHost.Post("/api/mobile/host/enroll", clsMobileHost.Credentials(), body, TimeoutMs);
        }

        /// <summary>The message shown when enrolment failed.</summary>
        public static string EnrollProblem(Exception ex)
        {
            var refused = ex as clsMobileHost.ServerRefused;
            if (refused != null)
                return "سرور جفت\u200cسازی این گوشی را نپذیرفت: " + refused.Message;
            if (ex is WebException)
                return "به سرور وصل نشد؛ اتصال اینترنت را بررسی کنید و دوباره تلاش کنید.";
            return "جفت\u200cسازی انجام نشد: " + ex.Message;
        }

        /// <summary>
        /// Tells the server the device is cut off, in the background. The device is already gone
        /// here, so a failure only leaves its server entry to expire.
        /// </summary>
        public static void ReleaseOnServer(string deviceId)
        {
            string[] credentials = clsMobileHost.Credentials();
            if (credentials == null || string.IsNullOrEmpty(deviceId)) return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { clsMobileHost.Post("/api/mobile/host/release", credentials, new JObject { { "id", deviceId } }, TimeoutMs); }
                catch (Exception ex) { clsErrorLog.Write(ex, "clsMobileAuth.ReleaseOnServer"); }
            });
        }
    }
}
