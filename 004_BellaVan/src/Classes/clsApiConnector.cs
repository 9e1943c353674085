using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes
{
    // قرارداد: آی حساب ⇄ سامانه‌های پیام کوتاه
    // ---------------------------------------
    // آی حساب هر سامانه پیام کوتاه را با یک «الگوی اتصال» می‌شناسد: فایل
    // JSON کوچکی که می‌گوید کدام درخواست به کجا زده شود. افزودن یا
    // تغییر آدرس یک سامانه یعنی عوض کردن همان فایل — نه عوض شدن برنامه.
    // الگوها از بیرون هم خوانده می‌شوند (پوشهٔ Connectors کنار برنامه).
    public sealed class ApiTemplate
    {
        [JsonProperty("key")]        public string Key;
        [JsonProperty("title")]      public string Title;
        [JsonProperty("contract")]   public string Contract;
        [JsonProperty("centerType")] public byte CenterType;
        [JsonProperty("baseUrl")]    public string BaseUrl;
        // {{line}} {{username}} {{secret}} {{mobile}} {{text}} و مقدارهای برگشتی
        [JsonProperty("headers")]
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        // مشخصه‌هایی که سامانه لازم دارد و عنوان هر کدام در صفحهٔ تنظیمات.
        [JsonProperty("fields")]
        public Dictionary<string, string> Fields = new Dictionary<string, string>();

        // نام عملیات (send، credit، lines …) → شرح درخواست آن
        [JsonProperty("actions")]
        public Dictionary<string, ApiAction> Actions = new Dictionary<string, ApiAction>();

        // در همهٔ سامانه‌ها موفق بودن = کد پاسخ 2xx و برابر بودن یک مسیر
        [JsonProperty("success")]    public ApiSuccess Success;

        // مسیر SelectToken پیام خطایی که سامانه فرستاده تا همان به جای متن کلی نمایش داده شود
        [JsonProperty("message")]    public string MessagePath;

        [JsonProperty("timeoutSeconds")] public int TimeoutSeconds = 30;

        public bool HasField(string name)
        {
            return Fields != null && Fields.ContainsKey(name);
        }

        public string FieldTitle(string name)
        {
            string title;
            return Fields != null && Fields.TryGetValue(name, out title) ? title : null;
        }

        public override string ToString()
        {
            return Title;
        }
    }

    // path: الگوی مسیر نسبت به baseUrl؛ مقدارها با آدرس‌دِهیِ درست جاسازی می‌شوند
    public sealed class ApiAction
    {
        [JsonProperty("method")]   public string Method = "GET";   // GET | POST
        [JsonProperty("path")]     public string Path;
        [JsonProperty("bodyType")] public string BodyType = "none"; // none | json | form
        [JsonProperty("body")]     public string Body;               // الگوی بدنه با همان تگ‌ها
        [JsonProperty("success")]  public ApiSuccess Success;        // اگر نبود، success سراسری
        // هر چه کلید این عملیات می‌خواهد (messageId …) — مسیر SelectToken در پاسخ
        [JsonProperty("extract")]
        public Dictionary<string, string> Extract = new Dictionary<string, string>();
    }

    public sealed class ApiSuccess
    {
        [JsonProperty("path")]   public string Path;    // SelectToken
        [JsonProperty("equals")] public string Equals_; // مقدار برابر
    }

    public sealed class ApiResult
    {
        public bool   Ok;
        public ApiFailure Failure;
        public int    HttpStatus;   // 0 یعنی پاسخی نرسیده
        public string Message;      // متن قابل‌نمایش (پیام سامانه یا توضیح خطا)
        public string Raw;          // پاسخ خام سامانه
        // هر چه الگو با extract خواسته (مثلاً messageId)
        public Dictionary<string, JToken> Values = new Dictionary<string, JToken>();

        public string Value(string name)
        {
            JToken token;
            if (!Values.TryGetValue(name, out token) || token == null || token.Type == JTokenType.Null)
                return null;
            // Strings come back without quotes. Other tokens come back as compact JSON, for
            // example 1500 as "1500" and an array as ["a","b"].
            return token.Type == JTokenType.String
                ? (string)token
                : token.ToString(Formatting.None);
        }
    }

    public static class clsApiConnector
    {
        private static List<ApiTemplate> templates;
        private static readonly object templatesLock = new object();

        static clsApiConnector()
        {
            // بعضی سامانه‌ها بدون TLS1.2 جواب نمی‌دهند.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        // --- خواندن الگوها ------------------------------------------------
        public static List<ApiTemplate> Templates(string contract)
        {
            return All().Where(t => string.Equals(t.Contract, contract, StringComparison.OrdinalIgnoreCase))
                        .OrderBy(t => t.CenterType).ToList();
        }

        public static ApiTemplate Find(string contract, byte centerType)
        {
            // Templates come sorted by centerType. If two share a code, the lowest-sorted one is
            // returned.
            return Templates(contract).FirstOrDefault(t => t.CenterType == centerType);
        }

        // الگوهای درون برنامه، سپس پوشهٔ Connectors که هم‌کلیدها را جایگزین می‌کند
        private static List<ApiTemplate> All()
        {
            lock (templatesLock)
            {
                // Templates are loaded once per process. Files added later are only seen after a
                // restart.
                if (templates != null)
                    return templates;

                var byKey = new Dictionary<string, ApiTemplate>(StringComparer.OrdinalIgnoreCase);

                Assembly asm = typeof(clsApiConnector).Assembly;
                foreach (string name in asm.GetManifestResourceNames()
                    .Where(n => n.StartsWith("BellaVan.Connectors.", StringComparison.Ordinal)
                             && n.EndsWith(".json", StringComparison.OrdinalIgnoreCase)))
                {
                    using (Stream s = asm.GetManifestResourceStream(name))
                    using (var reader = new StreamReader(s, Encoding.UTF8))
                        Add(byKey, reader.ReadToEnd(), name);
                }

                try
                {
                    string dir = Path.Combine(System.Windows.Forms.Application.StartupPath, "Connectors");
                    if (Directory.Exists(dir))
                        foreach (string file in Directory.GetFiles(dir, "*.json"))
                            Add(byKey, File.ReadAllText(file, Encoding.UTF8), file);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "clsApiConnector.Templates"); }

                templates = byKey.Values.ToList();
                return templates;
            }
        }

        private static void Add(Dictionary<string, ApiTemplate> byKey, string json, string source)
        {
            try
            {
                ApiTemplate t = JsonConvert.DeserializeObject<ApiTemplate>(json);
                // A template without key or baseUrl is dropped. So is one with centerType 0, which
                // keeps code 0 for the default web service in clsSms.
                if (t == null || string.IsNullOrEmpty(t.Key) || string.IsNullOrEmpty(t.BaseUrl) || t.CenterType == 0)
                    return;
                // Keys compare case-insensitively. A later file with the same key replaces an
                // earlier one, so files in the Connectors folder override built-in templates.
                byKey[t.Key] = t;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "clsApiConnector: الگوی نامعتبر " + source);
            }
        }

        // --- اجرا ----------------------------------------------------------
        public static ApiResult Execute(ApiTemplate template, string actionName, IDictionary<string, string> values)
        {
            ApiAction action;
            if (template == null || template.Actions == null ||
                !template.Actions.TryGetValue(actionName, out action))
                return new ApiResult { Failure = ApiFailure.Rejected, Message = "این سامانه عملیات «" + actionName + "» را ندارد." };

            if (!NetworkInterface.GetIsNetworkAvailable())
                return new ApiResult { Failure = ApiFailure.Offline, Message = "اتصال اینترنت برقرار نیست." };

            // Path values are percent-escaped. Trimming the base means a base ending in "/" plus a
            // path starting with "/" joins with a single slash.
            string url = template.BaseUrl.TrimEnd('/') + Expand(action.Path ?? "", values, Uri.EscapeDataString);

            HttpWebRequest request;
            try { request = (HttpWebRequest)WebRequest.Create(url); }
            catch (Exception ex)
            {
                return new ApiResult { Failure = ApiFailure.Rejected, Message = "آدرس سامانه نامعتبر است: " + ex.Message };
            }

            request.Method = (action.Method ?? "GET").ToUpperInvariant();
            // Applies to both connecting and reading, with a floor of 5 seconds. A setting of 0 or
            // 2 gives 5000 ms, and the default 30 gives 30000 ms.
            request.Timeout = request.ReadWriteTimeout = Math.Max(5, template.TimeoutSeconds) * 1000;
            request.UserAgent = "iHesab";

            foreach (KeyValuePair<string, string> h in template.Headers ?? new Dictionary<string, string>())
            {
                string value = Expand(h.Value, values, s => s);
                // Accept and Content-Type go through their properties because HttpWebRequest
                // refuses these restricted headers in the Headers collection. Header values are
                // inserted without encoding.
                if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase))
                    request.Accept = value;
                else if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    request.ContentType = value;
                else
                    request.Headers[h.Key] = value;
            }

            // بدنه: سامانه‌ای که json بگیرد و سامانه‌ای که form می‌گیرد — هر دو.
            byte[] payload = null;
            string bodyType = (action.BodyType ?? "none").ToLowerInvariant();
            if (bodyType == "json")
            {
                // In a JSON body, {{name}} already yields a complete quoted JSON string, so the
                // template must not put quotes around the tag.
                payload = Encoding.UTF8.GetBytes(Expand(action.Body ?? "{}", values, JsonValue, json: true));
                // A Content-Type from the template headers wins. The default applies only when
                // none was given.
                if (String.IsNullOrEmpty(request.ContentType))
                    request.ContentType = "application/json; charset=utf-8";
            }
            else if (bodyType == "form")
            {
                payload = Encoding.UTF8.GetBytes(Expand(action.Body ?? "", values, EscapeLong));
                if (String.IsNullOrEmpty(request.ContentType))
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            }

            var result = new ApiResult();
            bool sent = false;
            try
            {
                if (payload != null)
                {
                    request.ContentLength = payload.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        // Set as soon as the request stream opens, before writing. Once the
                        // connection exists, a later failure cannot prove that nothing was
                        // delivered.
                        sent = true;
                        stream.Write(payload, 0, payload.Length);
                    }
                }
                // Any failure from here on may come after the request reached the service, so it
                // is reported as Unknown rather than Offline. A retry could then send the same
                // message twice.
                sent = true;
                using (var response = (HttpWebResponse)request.GetResponse())
                    Read(response, result);
            }
            catch (WebException ex)
            {
                // بعضی سامانه‌ها برای «خطای منطقی» هم کد 4xx می‌دهند — پاسخشان را هم می‌خوانیم
                var response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    using (response)
                        Read(response, result);
                }
                else
                {
                    // Offline only when no connection was made (NeverReached) or nothing was
                    // written. Everything else is Unknown, and the message warns that the text may
                    // have gone out.
                    result.Failure = NeverReached(ex.Status) || !sent ? ApiFailure.Offline : ApiFailure.Unknown;
                    result.Message = result.Failure == ApiFailure.Offline
                        ? "اتصال به سامانه برقرار نشد (" + ex.Status + ")."
                        : "جواب سامانه نرسید (" + ex.Status + "). شاید پیام ارسال شده باشد.";
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Before anything is written, an unexpected error counts as a plain rejection.
                // After that, the outcome is unknown.
                result.Failure = sent ? ApiFailure.Unknown : ApiFailure.Rejected;
                result.Message = ex.Message;
                return result;
            }

            JToken json = null;
            try { json = JToken.Parse(result.Raw ?? ""); } catch (Exception) { }

            if (json == null)
            {
                // An empty or non-JSON body under 5xx or status 0 is Unknown. Under any other
                // status it is Rejected.
                result.Failure = result.HttpStatus >= 500 || result.HttpStatus == 0
                    ? ApiFailure.Unknown : ApiFailure.Rejected;
                result.Message = "جواب سامانه قابل خواندن نبود (HTTP " + result.HttpStatus + ").";
                return result;
            }

            // اگر سامانه پیامی توصیفی داده، همان نمایش داده می‌شود
            string message = Select(json, template.MessagePath);
            ApiSuccess success = action.Success ?? template.Success;
            bool http = result.HttpStatus >= 200 && result.HttpStatus < 300;
            // With no success path, only the 2xx status decides. Otherwise the selected value must
            // match "equals" exactly, as text. A JSON true becomes "true" and 0 becomes "0", so
            // "equals" must be written in that form.
            bool logic = success == null || string.IsNullOrEmpty(success.Path)
                || Select(json, success.Path) == success.Equals_;

            result.Ok = http && logic;
            if (result.Ok)
            {
                // Extract values are read only on success. A path that fails to evaluate leaves
                // the key present with a null value, which Value() returns as null.
                foreach (KeyValuePair<string, string> e in action.Extract ?? new Dictionary<string, string>())
                {
                    try { result.Values[e.Key] = json.SelectToken(e.Value); }
                    catch (Exception) { result.Values[e.Key] = null; }
                }
                result.Message = message;
            }
            else
            {
                // A 5xx leaves it open whether the service acted, so it is Unknown. Any other
                // non-2xx status, or a 2xx without the success value, is Rejected.
                result.Failure = result.HttpStatus >= 500 ? ApiFailure.Unknown : ApiFailure.Rejected;
                result.Message = !string.IsNullOrEmpty(message)
                    ? message
                    : "سامانه درخواست را نپذیرفت (HTTP " + result.HttpStatus + ").";
            }
            return result;
        }

        // وقتی اصلاً به سامانه نرسیده‌ایم (DNS، اتصال رد شده، TLS)، پیام هم فرستاده نشده
        private static bool NeverReached(WebExceptionStatus s)
        {
            return s == WebExceptionStatus.NameResolutionFailure
                || s == WebExceptionStatus.ConnectFailure
                || s == WebExceptionStatus.ProxyNameResolutionFailure
                || s == WebExceptionStatus.SecureChannelFailure
                || s == WebExceptionStatus.TrustFailure;
        }

        private static void Read(HttpWebResponse response, ApiResult result)
        {
            result.HttpStatus = (int)response.StatusCode;
            using (Stream stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                result.Raw = reader.ReadToEnd();
        }

        private static string Select(JToken json, string path)
        {
            if (json == null || string.IsNullOrEmpty(path))
                return null;
            try
            {
                JToken token = json.SelectToken(path);
                if (token == null || token.Type == JTokenType.Null)
                    return null;
                return token.Type == JTokenType.String
                    ? (string)token
                    : token.ToString(Formatting.None);
            }
            catch (Exception) { return null; }
        }

        // --- آدرس‌دِهی مقدارها --------------------------------------------
        // {{name}}: با رمزگذاری همان بخش (مسیر، هدر، بدنهٔ json یا form)
        // {{name:raw}}: همانطور که هست؛ در بدنهٔ json عددها بی‌گیومه و بقیه
        //   به صورت متن json جاسازی می‌شوند
        // تگ شناخته‌نشده و مقدار تهی به خالی تبدیل می‌شوند.
        private static readonly Regex Placeholder = new Regex(@"\{\{(\w+)(:raw)?\}\}", RegexOptions.Compiled);
        private static readonly Regex JsonNumber = new Regex(@"^-?\d+(\.\d+)?$", RegexOptions.Compiled);

        internal static string Expand(string template, IDictionary<string, string> values,
            Func<string, string> encode, bool json = false)
        {
            // An unknown tag or a null value becomes empty before encoding. Text like {{a-b}} that
            // does not match the tag pattern stays in the output literally.
            return Placeholder.Replace(template ?? "", m =>
            {
                string value;
                if (values == null || !values.TryGetValue(m.Groups[1].Value, out value) || value == null)
                    value = "";
                if (!m.Groups[2].Success)
                    return encode(value);
                // Raw values are inserted unescaped. In a JSON body only a plain number such as
                // -12 or 3.5 goes in bare. Anything else, including an empty value, becomes a
                // quoted JSON string.
                return json && !JsonNumber.IsMatch(value) ? JsonValue(value) : value;
            });
        }

        // مقدار در بدنه json — متن هر چه باشد، بدنه همیشه json معتبر می‌ماند
        private static string JsonValue(string v)
        {
            return JsonConvert.ToString(v ?? "");
        }

        // متن‌های خیلی بلند تکه‌تکه رمزگذاری می‌شوند
        internal static string EscapeLong(string value)
        {
            // Uri.EscapeDataString on .NET Framework throws for very long strings, so longer text
            // is escaped in 30000-character pieces. For example, 65000 characters are escaped as
            // 30000, 30000 and 5000.
            if (value.Length <= 30000)
                return Uri.EscapeDataString(value);
            var sb = new StringBuilder(value.Length + value.Length / 2);
            int start = 0;
            while (start < value.Length)
            {
                int count = Math.Min(30000, value.Length - start);
                // جفت جایگزین را از نیمه نگذاریم
                if (start + count < value.Length && Char.IsHighSurrogate(value[start + count - 1]))
                    count--;
                sb.Append(Uri.EscapeDataString(value.Substring(start, count)));
                start += count;
            }
            return sb.ToString();
        }
    }
}
