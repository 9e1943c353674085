/*
 * Sends an online activation request for a serial to the license server and turns the JSON reply
 * into a SoftLockOnlineResult. The body carries the serial, the machine code from clsSoftLock, the
 * machine name and the assembly version. Error-status replies are read the same way as successful
 * ones, so the server's code and message reach the caller. Any exception, such as a failed
 * connection or an unparsable reply, becomes a result with Code "network" and a message telling
 * the user to check the internet or enter a key by hand, so Request returns a result instead of
 * throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    internal static class clsSoftLockOnline
    {
        public static SoftLockOnlineResult Request(string serial)
        {
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                var payload = new JObject();
                payload["serial"] = serial;
                payload["machineCode"] = clsSoftLock.MachineCode();
                payload["machineName"] = Environment.MachineName;
                payload["appVersion"] = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                byte[] data = Encoding.UTF8.GetBytes(payload.ToString());
                var request = (HttpWebRequest)WebRequest.Create(clsSoftLock.ServerUrl + "/api/activate");
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                // Activation allows 20 seconds for the connection and for each read.
                request.Timeout = 20000;
                request.ReadWriteTimeout = 20000;
                request.UserAgent = "IHesab";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);

                string text;
                try
                {
                    using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
                        text = Read(resp);
                }
                catch (WebException we)
                {
                    // پاسخ خطای سرور هم خوانده می‌شود تا code و message آن برگردد
                    var resp = we.Response as HttpWebResponse;
                    // No response object means the server was not reached; rethrowing sends
                    // control to the outer catch and the "network" result.
                    if (resp == null) throw;
                    using (resp)
                        text = Read(resp);
                }

                JObject j = JObject.Parse(text);
                var result = new SoftLockOnlineResult();
                // Missing fields fall back to false, empty text or zero users, so callers never
                // see null members from a parsed reply.
                result.Ok = j.Value<bool?>("ok") ?? false;
                result.Code = j.Value<string>("code") ?? "";
                result.Message = j.Value<string>("message") ?? "";
                result.Key = j.Value<string>("key") ?? "";
                result.Customer = j.Value<string>("customer") ?? "";
                result.Users = j.Value<int?>("users") ?? 0;
                result.StartDate = j.Value<string>("startDate") ?? "";
                result.EndDate = j.Value<string>("endDate") ?? "";
                result.InstallmentKey = j.Value<string>("installmentKey") ?? "";
                result.ApptKey = j.Value<string>("apptKey") ?? "";
                // A refusal without a message gets a generic one, so the caller always has text to
                // show.
                if (result.Ok == false && result.Message.Length == 0)
                    result.Message = "سرور فعال‌سازی را نپذیرفت.";
                return result;
            }
            catch (Exception ex)
            {
                return new SoftLockOnlineResult
                {
                    Code = "network",
                    Message = "ارتباط با سرور لایسنس برقرار نشد (" + ex.Message +
                              "). اینترنت را بررسی کنید یا کلید فعال‌سازی را از پشتیبانی بگیرید و دستی وارد کنید."
                };
            }
        }

        /// <summary>
        /// Disposes the stream and reader only; the caller's using statement disposes the response
        /// itself.
        /// </summary>
        private static string Read(HttpWebResponse response)
        {
            using (Stream s = response.GetResponseStream())
            using (var r = new StreamReader(s, Encoding.UTF8))
                return r.ReadToEnd();
        }
    }
}
