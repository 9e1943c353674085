using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using BellaVan.Properties;
using BellaVan.tc.iran.webservice;

namespace BellaVan.Classes
{
    // سامانهٔ پیام‌کوتاه از مشخصات این شماره گیری می‌کند؛ مرکز پیش‌فرض کد صفر
    // نگه داشته شده که تنظیمات قدیمی تغییر نکند.
    public sealed class SmsCenter
    {
        public byte   Code;
        public string Title;

        // از الگوی اتصال می‌آید — نه از هر مرکز در کد
        public ApiTemplate Template;

        // مرکز اعتباری آی‌حساب: به هیچ سامانهٔ پیام‌کوتاه وصل نیست.
        public bool IsCredit;

        // کدام مشخصه‌ها را این سامانه لازم دارد
        public bool HasLine     { get { return !IsCredit && (Template == null || Template.HasField("line")); } }
        public bool HasUserName { get { return !IsCredit && (Template == null || Template.HasField("username")); } }
        /// <summary>
        /// Templates are judged by their fields. The default center (no template) needs line, user
        /// name and secret. The credit center needs only the secret.
        /// </summary>
        public bool HasSecret   { get { return  IsCredit || Template == null || Template.HasField("secret"); } }

        // نام هر مشخصه در همان سامانه؛ برای سامانهٔ پیش‌فرض عنوان پیش‌فرض
        public string LineTitle     { get { return Template == null ? "شماره خط" : Template.FieldTitle("line"); } }
        public string UserNameTitle { get { return Template == null ? "نام کاربری" : Template.FieldTitle("username"); } }
        public string SecretTitle   { get { return IsCredit ? "کد فعال‌سازی پیامک" : (Template == null ? "رمز عبور" : Template.FieldTitle("secret")); } }

        public override string ToString()
        {
            return Title;
        }
    }

    public static class clsSms
    {
        public const byte LegacyCenter = 0;     // سازگاری با تنظیمات قدیمی
        public const byte CreditCenter = 10;    // آی‌حساب — بدون نیاز به سامانهٔ پیامک
        public const string Contract   = "sms"; // نوع قرارداد در فایل JSON الگوها

        /// <summary>TblMessageManagment.SendTypeID of a message that goes out as an SMS, as the appointment and instalment notices queue it.</summary>
        public enum SendType : byte
        {
            Sms = 12
        }

        // فهرست مرکزها: اعتباری و پیش‌فرض، سپس هر الگوی اتصال پیامک.
        public static List<SmsCenter> Centers()
        {
            var list = new List<SmsCenter>
            {
                new SmsCenter { Code = CreditCenter, Title = "اعتباری آی حساب (بدون نیاز به سامانه پیامک)", IsCredit = true },
                new SmsCenter { Code = LegacyCenter, Title = "سامانه پیش‌فرض آی حساب (tc.iran)" }
            };
            foreach (ApiTemplate t in clsApiConnector.Templates(Contract))
                list.Add(new SmsCenter { Code = t.CenterType, Title = t.Title, Template = t });
            return list;
        }

        public static SmsCenter Center(byte code)
        {
            // An unknown or removed centerType falls back to the default center (code 0).
            // Centers() is rebuilt on every call, while the templates themselves are cached.
            return Centers().FirstOrDefault(c => c.Code == code)
                   ?? Centers().First(c => c.Code == LegacyCenter);
        }

        // خبر برای کاربر: کدام مشخصه در این سامانه جا افتاده.
        //   اعتباری: فقط کد فعال‌سازی لازم دارد.
        //   سامانهٔ پیش‌فرض (کد صفر): شماره خط، نام کاربری و رمز.
        //   الگو: همان مشخصاتی که fields الگو می‌خواهد.
        // اگر همه کامل باشند، null برمی‌گردد.
        public static string MissingSettings(TblSmsSetting s)
        {
            if (s == null)
                return "مشخصات سامانه پیام کوتاه وارد نشده است.";
            SmsCenter center = Center(s.SmsCenterType);
            if (center.IsCredit)
                return String.IsNullOrEmpty(Secret(s)) ? "کد فعال‌سازی پیامک وارد نشده است." : null;

            // A line number of "0" counts as missing.
            bool missing = (center.HasLine && (String.IsNullOrEmpty(s.SMSNumber) || s.SMSNumber == "0"))
                || (center.HasUserName && String.IsNullOrEmpty(s.SmsUserName))
                || (center.HasSecret && String.IsNullOrEmpty(s.SmsPassword));
            return missing ? "مشخصات سامانه پیام کوتاه وارد نشده است." : null;
        }

        // یک پیامک — از همین نقطه می‌رود؛ بقیهٔ برنامه از مرکز و الگوی اتصال خبر ندارند.
        // اگر شمارهٔ گیرنده خالی باشد، فرستاده نمی‌شود.
        // reference فقط به مرکز اعتباری داده می‌شود.
        public static ApiResult Send(TblSmsSetting s, string mobile, string text, string reference = null)
        {
            string missing = MissingSettings(s);
            if (missing != null)
                return new ApiResult { Failure = ApiFailure.Rejected, Message = missing };

            string number = NormalizeMobile(mobile);
            if (number.Length == 0)
                return new ApiResult { Failure = ApiFailure.Rejected, Message = "شماره گیرنده پیام وارد نشده است." };

            SmsCenter center = Center(s.SmsCenterType);
            // The credit center gets the secret only. The reference is passed on here and nowhere
            // else.
            if (center.IsCredit)
                return clsSmsCredit.Send(Secret(s), number, text, reference);

            // سامانهٔ پیش‌فرض (کد صفر): وب‌سرویس قدیمی
            if (center.Template == null)
                return LegacySend(s, number, text);

            Dictionary<string, string> values = Values(s);
            values["mobile"] = number;
            values["text"]   = text ?? "";
            return clsApiConnector.Execute(center.Template, "send", values);
        }

        // تست اتصال: متن نتیجه برای کاربر؛ ok یعنی اتصال برقرار است
        public static string Test(TblSmsSetting s, out bool ok)
        {
            ok = false;

            string missing = MissingSettings(s);
            if (missing != null)
                return missing;

            SmsCenter center = Center(s.SmsCenterType);

            // اعتباری: حساب خوانده می‌شود؛ مسدود نبودن یعنی اتصال درست است.
            // قیمت هر بخش و نام مشتری هم در متن تست دیده می‌شود
            if (center.IsCredit)
            {
                try
                {
                    SmsCreditInfo a = clsSmsCredit.Account(Secret(s));
                    // A blocked account still gets the full description, but ok stays false.
                    ok = !a.Blocked;
                    // Prices are shown only when at least one of them is above zero.
                    string prices = (a.PersianPrice > 0 || a.EnglishPrice > 0)
                        ? " — هر بخش: فارسی " + clsSmsCredit.Rial(a.PersianPrice)
                          + "، انگلیسی " + clsSmsCredit.Rial(a.EnglishPrice)
                        : "";
                    return "اتصال برقرار است. "
                        + (a.Customer.Length > 0 ? a.Customer + " — " : "")
                        + clsSmsCredit.Brief(a) + prices;
                }
                catch (Exception ex)
                {
                    return "اتصال برقرار نشد: " + ex.Message;
                }
            }

            // سامانهٔ پیش‌فرض: تابع اعتبار، همان COUNT_SENDSMS قدیمی
            if (center.Template == null)
            {
                try
                {
                    var z = new SMSWebServerService();
                    string a = z.COUNT_SENDSMS(s.SmsUserName, clsPrinter.ReturnPrinterName(s.SmsPassword));
                    ok = true;
                    return "پاسخ سامانه: " + clsDigits.Convert(a);
                }
                catch (Exception ex)
                {
                    return "اتصال برقرار نشد: " + ex.Message;
                }
            }

            // الگو: عملیات credit
            Dictionary<string, string> v = Values(s);
            ApiResult r = clsApiConnector.Execute(center.Template, "credit", v);
            if (!r.Ok)
                return "اتصال برقرار نشد: " + r.Message;
            ok = true;

            var sb = new System.Text.StringBuilder("اتصال برقرار است.");
            string credit = r.Value("credit");
            decimal creditAmount;
            // Parsed with the invariant culture, so "1500.5" works on any system locale. Without
            // decimal display it is rounded. A non-numeric credit is shown as received.
            if (decimal.TryParse(credit, NumberStyles.Float, CultureInfo.InvariantCulture, out creditAmount))
                credit = clsNumberDisplay.Format(clsNumberDisplay.UseDecimals ? creditAmount : Math.Round(creditAmount));
            if (!String.IsNullOrEmpty(credit))
                sb.Append(" اعتبار: " + clsDigits.Convert(credit));

            // اگر سامانه فهرست خطوط حساب را بدهد، نشان داده می‌شود
            if (center.Template.Actions.ContainsKey("lines"))
            {
                ApiResult lines = clsApiConnector.Execute(center.Template, "lines", v);
                if (lines.Ok)
                {
                    JToken t;
                    var list = new List<string>();
                    // An array lists each element, and a single value becomes one line. The
                    // entered line is compared after Latin(), and must match one entry exactly.
                    if (lines.Values.TryGetValue("lines", out t) && t != null)
                        list = (t.Type == JTokenType.Array)
                            ? t.Select(x => x.ToString()).ToList()
                            : new List<string> { t.ToString() };
                    if (list.Count > 0)
                    {
                        sb.Append(" خطوط حساب: " + clsDigits.Convert(String.Join("، ", list)));
                        string number = Latin(s.SMSNumber);
                        if (center.HasLine && list.Count > 0 && !list.Contains(number))
                            sb.Append(" (شماره خط واردشده جزو این خطوط نیست)");
                    }
                }
            }
            return sb.ToString();
        }

        // رمز کدگذاری‌شده ذخیره می‌شود؛ برگردانده و پیراسته می‌شود
        public static string Secret(TblSmsSetting s)
        {
            // Same value as "secret" in Values(): the stored password passed through
            // clsPrinter.ReturnPrinterName, with null treated as empty, then trimmed.
            return (clsPrinter.ReturnPrinterName(s.SmsPassword ?? "") ?? "").Trim();
        }

        // همهٔ مقدارِ تنظیماتِ ارتباطی در یک جا — خودِ الگو می‌داند کدام را لازم دارد
        private static Dictionary<string, string> Values(TblSmsSetting s)
        {
            return new Dictionary<string, string>
            {
                { "line",     Latin(s.SMSNumber) },
                { "username", s.SmsUserName ?? "" },
                { "secret",   (clsPrinter.ReturnPrinterName(s.SmsPassword ?? "") ?? "").Trim() }
            };
        }

        // قرارداد قدیمی: SendSMS(username, password, to, body, from) → کد تهی یا کوتاه یعنی خطا
        private static ApiResult LegacySend(TblSmsSetting s, string mobile, string text)
        {
            try
            {
                var z = new SMSWebServerService();
                string code = z.SendSMS(s.SmsUserName, clsPrinter.ReturnPrinterName(s.SmsPassword),
                                        mobile, text, s.SMSNumber);
                var r = new ApiResult { Raw = code };
                // An empty code, or one of up to two characters such as "11", is an error code
                // from the service. A longer code is taken as the message id.
                if (!String.IsNullOrEmpty(code) && code.Length > 2)
                {
                    r.Ok = true;
                    r.Values["messageId"] = code;
                }
                else
                {
                    r.Failure = ApiFailure.Rejected;
                    r.Message = "سامانه پیام را نپذیرفت (کد " + code + ").";
                }
                return r;
            }
            catch (WebException ex)
            {
                // Offline only when no response arrived and the name or connection failed. Other
                // failures are Unknown, since the message may already have been accepted.
                bool offline = ex.Response == null && (ex.Status == WebExceptionStatus.NameResolutionFailure
                    || ex.Status == WebExceptionStatus.ConnectFailure
                    || ex.Status == WebExceptionStatus.ProxyNameResolutionFailure);
                return new ApiResult { Failure = offline ? ApiFailure.Offline : ApiFailure.Unknown, Message = ex.Message };
            }
            catch (Exception ex)
            {
                return new ApiResult { Failure = ApiFailure.Unknown, Message = ex.Message };
            }
        }

        // شماره‌ها ممکن است با رقم فارسی یا عربی ذخیره شده باشند؛ سامانه‌ها
        // رقم لاتین می‌خواهند. هر نویسهٔ غیررقمی کنار گذاشته می‌شود.
        internal static string Latin(string text)
        {
            if (String.IsNullOrEmpty(text))
                return "";
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Persian (U+06F0–U+06F9) and Arabic-Indic (U+0660–U+0669) digits map to 0–9, and
                // everything else is dropped. For example, "۰۹۱۲-۳۴۵" becomes "0912345".
                if (c >= '0' && c <= '9') sb.Append(c);
                else if (c >= '\u06f0' && c <= '\u06f9') sb.Append((char)('0' + (c - '\u06f0')));
                else if (c >= '\u0660' && c <= '\u0669') sb.Append((char)('0' + (c - '\u0660')));
            }
            return sb.ToString();
        }

        // شماره گیرنده به شکل 09XXXXXXXXX فرستاده می‌شود.
        public static string NormalizeMobile(string mobile)
        {
            string digits = Latin(mobile);
            // "00989120000000" and "989120000000" both become "09120000000", and "9120000000"
            // gains a leading 0. Any other shape is returned as digits only, and "" is rejected by
            // Send.
            if (digits.StartsWith("0098"))
                digits = "0" + digits.Substring(4);
            else if (digits.StartsWith("98") && digits.Length == 12)
                digits = "0" + digits.Substring(2);
            else if (digits.StartsWith("9") && digits.Length == 10)
                digits = "0" + digits;
            return digits;
        }
    }
}
