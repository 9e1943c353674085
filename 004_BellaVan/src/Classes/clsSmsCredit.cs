/*
 * Client for SMS credit that lives only on the license server: it reads the subscriber's account
 * and sends messages through the server, using the activation code as a bearer token. Account and
 * Send both go through Call, which builds the request on ServerRoot and turns every outcome into
 * an ApiResult. Its Failure value tells Offline, Unknown and Rejected apart. Account caches its
 * parsed result in Last, and a successful Send copies the balance from the reply into that cached
 * object. Amounts are formatted with invariant thousand separators and then passed through
 * clsDigits.Convert.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    // اعتبار و ارسال پیامک مشترک از راه سرور آی حساب.
    // اعتبار فقط روی سرور نگهداری می‌شود؛ برنامه موجودی را می‌پرسد و پیام را از راه سرور می‌فرستد.
    public static class clsSmsCredit
    {
        /// <summary>
        /// Applied to both the response timeout and the stream read/write timeout.
        /// </summary>
        private const int TimeoutMs = 25000;
        private static string serverOverride;
        private static SmsCreditInfo last;

        static clsSmsCredit()
        {
            // Runs once before the class is first used, adding TLS 1.2 to the process-wide
            // protocols.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// The override wins over the license server URL. Trailing slashes are removed so paths can
        /// be appended after "/". The result is empty when both are null.
        /// </summary>
        public static string ServerRoot { get { return (serverOverride ?? clsSoftLock.ServerUrl ?? "").Trim().TrimEnd('/'); } }
        public static SmsCreditInfo Last { get { return last; } }

        /// <summary>مبلغ ریالی با رقم فارسی و جداکنندهٔ هزارگان.</summary>
        public static string Rial(long amount) { return clsDigits.Convert(amount.ToString("#,0", CultureInfo.InvariantCulture)) + " ریال"; }

        /// <summary>
        /// Blocked takes priority over the balance. The estimated count appears only when it is
        /// positive; otherwise the recharge prompt is shown. A null info gives an empty string.
        /// </summary>
        public static string Brief(SmsCreditInfo info)
        {
            if (info == null) return "";
            if (info.Blocked) return "پیامک این مشترک مسدود است";
            string s = "اعتبار: " + Rial(info.Balance);
            if (info.EstimatedPersian > 0)
                s += " — حدود " + clsDigits.Convert(info.EstimatedPersian.ToString("#,0", CultureInfo.InvariantCulture)) + " پیامک فارسی";
            else
                s += " — تمام شده؛ شارژ کنید";
            return s;
        }

        public static void OpenPanel(string code)
        {
            string url = ServerRoot + "/panel";
            // The code goes into the fragment escaped. If the browser fails to start, nothing is
            // reported.
            if (!string.IsNullOrWhiteSpace(code)) url += "#code=" + Uri.EscapeDataString(code.Trim());
            try { Process.Start(url); } catch (Exception) { }
        }

        //------------------------------------------------------------------------------------
        // GET /api/sms/client/account — موجودی، نرخ ریالی و تعداد تخمینی پیامک.
        public static SmsCreditInfo Account(string code)
        {
            // A failed call becomes an exception carrying the server's or the local message. A
            // successful body that is not JSON throws from Parse.
            ApiResult r = Call("GET", "account", code, null);
            if (!r.Ok) throw new InvalidOperationException(r.Message);
            JObject o = JObject.Parse(r.Raw);
            JToken rates = o["rates"];
            SmsCreditInfo info = new SmsCreditInfo();
            info.Account = Long(o["account"]);
            info.Customer = (string)o["customer"] ?? "";
            info.Balance = Long(o["balance"]);
            // Missing or null boolean fields default to false, and a missing rates object leaves
            // both prices at 0.
            info.Blocked = (bool?)o["blocked"] ?? false;
            info.LowBalance = Long(o["lowBalance"]);
            info.RechargeUrl = (string)o["rechargeUrl"] ?? "";
            info.PersianPrice = rates == null ? 0 : Long(rates["persianPrice"]);
            info.EnglishPrice = rates == null ? 0 : Long(rates["englishPrice"]);
            info.EstimatedPersian = Long(o["estimatedPersian"]);
            info.EstimatedEnglish = Long(o["estimatedEnglish"]);
            info.UsedMonth = Long(o["usedMonth"]);
            info.MessagesMonth = (int)Long(o["messagesMonth"]);
            info.OnlinePayment = (bool?)o["onlinePayment"] ?? false;
            // Last is replaced only after a full successful parse.
            last = info;
            return info;
        }

        //------------------------------------------------------------------------------------
        // POST /api/sms/client/send. شناسهٔ پیام و ماندهٔ اعتبار از پاسخ سرور خوانده می‌شود.
        public static ApiResult Send(string code, string mobile, string text, string reference)
        {
            JObject body = new JObject();
            body["mobile"] = mobile ?? "";
            body["text"] = text ?? "";
            body["ref"] = reference ?? "";
            body["machine"] = Environment.MachineName;

            ApiResult r = Call("POST", "send", code, body);
            if (r.Ok)
            {
                JObject o = null;
                // A successful body that is not JSON leaves Ok true, with no messageId added and
                // the balance untouched.
                try { o = JObject.Parse(r.Raw); } catch (Exception) { }
                if (o != null)
                {
                    // A missing messageId is stored as an empty string value.
                    r.Values["messageId"] = o["messageId"] ?? new JValue("");
                    // The cached balance changes only if Account ran earlier in this process.
                    if (last != null && o["balance"] != null) last.Balance = Long(o["balance"]);
                }
            }
            return r;
        }

        //------------------------------------------------------------------------------------
        private static ApiResult Call(string method, string path, string code, JObject body)
        {
            ApiResult result = new ApiResult();
            // Without a code, no request is made and the result is Rejected, not Offline, so queue
            // logic will not keep retrying it.
            if ((code ?? "").Trim().Length == 0)
            {
                result.Failure = ApiFailure.Rejected;
                result.Message = "کد فعال\u200Cسازی پیامک وارد نشده است: «تنظیمات ← پیامک».";
                return result;
            }
            string root = ServerRoot;
            if (root.Length == 0)
            {
                result.Failure = ApiFailure.Rejected;
                result.Message = "آدرس سرور آی حساب تنظیم نشده است.";
                return result;
            }

            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(root + "/api/sms/client/" + path);
                req.Method = method;
                req.Accept = "application/json";
                req.UserAgent = "IHesab";
                // The chained assignment sets both timeouts to 25 seconds.
                req.Timeout = req.ReadWriteTimeout = TimeoutMs;
                req.Headers["Authorization"] = "Bearer " + code.Trim();
                if (body != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
                    req.ContentType = "application/json; charset=utf-8";
                    req.ContentLength = data.Length;
                    using (System.IO.Stream stream = req.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    result.HttpStatus = (int)response.StatusCode;
                    result.Raw = Read(response);
                    // Reaching here means GetResponse did not throw; the status and body are kept
                    // for the caller.
                    result.Ok = true;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    // A timeout is Unknown because the request may already have reached the
                    // server. Any other transport failure is Offline and can safely be retried.
                    bool timeout = ex.Status == WebExceptionStatus.Timeout;
                    result.Failure = timeout ? ApiFailure.Unknown : ApiFailure.Offline;
                    result.Message = timeout ? "سرور آی حساب در زمان مقرر پاسخ نداد." : "ارتباط با سرور آی حساب برقرار نشد: " + ex.Message;
                    return result;
                }
                int status = (int)response.StatusCode;
                string text;
                using (response) { text = Read(response); }
                result.HttpStatus = status;
                result.Raw = text;
                JObject error = null;
                try { error = JObject.Parse(text); } catch (Exception) { }
                string message = error != null ? ((string)error["message"] ?? "") : "";
                string errorCode = error != null ? ((string)error["code"] ?? "") : "";
                // The server's own message is preferred; only when it is absent is a text chosen
                // by status.
                if (message.Length == 0)
                    message = status == 404 ? "سرور آی حساب سرویس اعتبار پیامک را ندارد (نسخه سرور قدیمی است)."
                        : status == 402 ? "اعتبار پیامک کافی نیست؛ از پنل پیامک شارژ کنید."
                        : status == 401 ? "کد فعال\u200Cسازی پیامک معتبر نیست."
                        : "سرور آی حساب خطا داد (" + status + ").";
                result.Message = clsDigits.Convert(message);
                // 502, 503 and 429 are Offline. 504, or the error code "upstream_unknown", is
                // Unknown. Everything else, including 401, 402 and 404, is Rejected. For example,
                // a 402 with an empty body gives Rejected with the insufficient-credit text.
                result.Failure = status == 503 || status == 429 || status == 502 ? ApiFailure.Offline
                    : status == 504 || errorCode == "upstream_unknown" ? ApiFailure.Unknown
                    : ApiFailure.Rejected;
            }
            catch (Exception ex)
            {
                // Any other failure is Unknown, since whether the message went out cannot be told.
                result.Failure = ApiFailure.Unknown;
                result.Message = ex.Message;
            }
            return result;
        }

        private static string Read(HttpWebResponse response)
        {
            using (System.IO.Stream stream = response.GetResponseStream())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        // مقدار عددی پاسخ را گرد می‌کند؛ نبودن مقدار یا مقدار نامعتبر صفر است.
        private static long Long(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            // Rounded with Math.Round's default midpoint rule, so 12.6 becomes 13 and 12.5 becomes
            // 12. A value that cannot convert to double gives 0.
            try { return (long)Math.Round((double)t); } catch (Exception) { return 0; }
        }
    }

    public sealed class SmsCreditInfo
    {
        public long Account;
        public string Customer = "";
        public long Balance;
        public bool Blocked;
        public long LowBalance;
        public long PersianPrice;
        public long EnglishPrice;
        public long EstimatedPersian;
        public long EstimatedEnglish;
        public long UsedMonth;
        public int MessagesMonth;
        public string RechargeUrl = "";
        public bool OnlinePayment;

        /// <summary>
        /// The comparison is inclusive: a balance equal to the threshold counts as low, so 0
        /// against a threshold of 0 is low.
        /// </summary>
        public bool IsLow { get { return Balance <= LowBalance; } }
    }
}
