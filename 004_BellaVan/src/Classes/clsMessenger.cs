/*
 * Keeps the messenger settings as rows in dbo.TblOption whose names all start with "Messenger.",
 * and gives helpers for phone numbers, message templates and channel display. Load reads every
 * such row in one query outside any ambient transaction, decodes the tokens and the WhatsApp
 * fields, and falls back to defaults or clamps values where needed. Save first checks for the main
 * user, then writes each setting back one by one through clsOption.TextOptionSet. The prefix and
 * the key names used in Load and Save must match for a saved value to be read back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Transactions;
using BellaVan;

namespace BellaVan.Classes
{
    /// <summary>تنظیمات پیام‌رسان‌ها. توکن‌ها در جدول گزینه‌ها رمزگذاری ذخیره می‌شوند (همان روش چاپگر)</summary>
    internal static class clsMessenger
    {
        public const string WhatsAppContract = "whatsapp";
        /// <summary>
        /// Load strips this prefix from row names and Set adds it, so both methods work with bare
        /// keys such as "TelegramToken".
        /// </summary>
        private const string Prefix = "Messenger.";

        /// <summary>نام مهربان هر کانال</summary>
        public static string Title(MessengerChannel channel)
        {
            // Telegram and any unlisted value both fall to the default branch.
            switch (channel)
            {
                case MessengerChannel.WhatsApp: return "واتس‌اپ";
                case MessengerChannel.Bale: return "بله";
                case MessengerChannel.Rubika: return "روبیکا";
                default: return "تلگرام";
            }
        }
        /// <summary>رنگ برند هر کانال</summary>
        public static System.Drawing.Color Accent(MessengerChannel channel)
        {
            switch (channel)
            {
                case MessengerChannel.WhatsApp: return System.Drawing.Color.FromArgb(22, 163, 74);
                case MessengerChannel.Bale: return System.Drawing.Color.FromArgb(13, 148, 136);
                case MessengerChannel.Rubika: return System.Drawing.Color.FromArgb(147, 51, 234);
                default: return System.Drawing.Color.FromArgb(2, 132, 199);
            }
        }

        /// <summary>خواندن تنظیمات از پایگاه داده</summary>
        public static MessengerSettings Load()
        {
            return Load(clsPublic.strConnectionString);
        }

        /// <summary>خواندن تنظیمات از یک رشته اتصال</summary>
        /// <remarks>
        /// با TransactionScopeOption.Suppress از تراکنش جاری بیرون می‌آیم.
        /// </remarks>
        public static MessengerSettings Load(string connectionString)
        {
            // Keys are case-insensitive, so a row whose name differs only in letter case still
            // matches a pick lookup.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Suppress keeps this new connection from enlisting in a transaction the caller may
            // have open.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection oConn = new SqlConnection(connectionString))
            using (SqlCommand oCmd = new SqlCommand("SELECT OptionName, OptionValueText FROM dbo.TblOption WHERE OptionName LIKE N'" + Prefix + "%'", oConn))
            {
                oConn.Open();
                // Rows with a null name are skipped and a null value is read as "". If two names
                // collide after case folding, the later row wins.
                using (SqlDataReader row = oCmd.ExecuteReader())
                    while (row.Read())
                        if (!row.IsDBNull(0))
                            values[row.GetString(0).Substring(Prefix.Length)] = row.IsDBNull(1) ? "" : row.GetString(1);
            }

            // pick uses the fallback only when the key is absent. A row stored as "" returns "",
            // so for example an empty SlipEnabled row gives "" != "0", which is true.
            Func<string, string, string> pick = delegate(string name, string fallback)
            {
                string value;
                return values.TryGetValue(name, out value) && value != null ? value : fallback;
            };

            // A blank or whitespace-only text falls back to its default. SendAsImage and
            // SlipWhatsApp are true only for exactly "1", while SlipEnabled and SlipReply are true
            // unless the value is exactly "0". SlipWhatsAppSeconds is clamped to 20..600: "5"
            // gives 20, "900" gives 600, and "abc" gives 45. A non-numeric InvoiceLayout gives 0.
            MessengerSettings settings = new MessengerSettings
            {
                TelegramToken = Decrypt(pick("TelegramToken", "")),
                BaleToken = Decrypt(pick("BaleToken", "")),
                RubikaToken = Decrypt(pick("RubikaToken", "")),
                TelegramProxy = pick("TelegramProxy", ""),
                TelegramApiUrl = pick("TelegramApiUrl", "").Trim(),
                BaleApiUrl = pick("BaleApiUrl", "").Trim(),
                WhatsAppGateway = pick("WhatsAppGateway", ""),
                InvoiceText = pick("InvoiceText", "").Trim().Length > 0 ? pick("InvoiceText", "") : DefaultInvoiceText,
                StatementText = pick("StatementText", "").Trim().Length > 0 ? pick("StatementText", "") : DefaultStatementText,
                ReceiptText = pick("ReceiptText", "").Trim().Length > 0 ? pick("ReceiptText", "") : DefaultReceiptText,
                SendAsImage = pick("SendAsImage", "0") == "1",
                SlipEnabled = pick("SlipEnabled", "1") != "0",
                SlipReply = pick("SlipReply", "1") != "0",
                SlipWhatsApp = pick("SlipWhatsApp", "0") == "1",
                SlipWhatsAppSeconds = int.TryParse(pick("SlipWhatsAppSeconds", "45"), out int s) ? Math.Max(20, Math.Min(600, s)) : 45,
                InvoiceLayout = int.TryParse(pick("InvoiceLayout", "0"), out int l) ? l : 0
            };
            // The fields are stored as encoded JSON. A null result or any decoding or parse
            // exception leaves an empty dictionary, so callers never see null here.
            try
            {
                settings.WhatsAppFields = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(Decrypt(pick("WhatsAppFields", ""))) ?? new Dictionary<string, string>();
            }
            catch (Exception) { settings.WhatsAppFields = new Dictionary<string, string>(); }
            return settings;
        }

        /// <summary>پیام‌پیش‌فرض فاکتور</summary>
        public const string DefaultInvoiceText =
            "{نام} عزیز، سلام\n{نوع} شماره {شماره} به تاریخ {تاریخ} به مبلغ {مبلغ} {واحد} پیوست است.\nبا سپاس، {فروشگاه}";
        /// <summary>پیام‌پیش‌فرض صورتحساب</summary>
        public const string DefaultStatementText =
            "{نام} عزیز، سلام\nصورتحساب شما {بازه} پیوست است.\nمانده حساب: {مانده}\nبا سپاس، {فروشگاه}";
        /// <summary>پیام‌پیش‌فرض سند دریافت/پرداخت</summary>
        public const string DefaultReceiptText =
            "{نام} عزیز، سلام\n{نوع} شماره {شماره} به تاریخ {تاریخ} به مبلغ {مبلغ} {واحد} پیوست است.\nمانده حساب: {مانده}\nبا سپاس، {فروشگاه}";
        /// <summary>متن راهنمای جای‌نما</summary>
        public const string PlaceholderHelp =
            "{نام}  {نوع}  {شماره}  {تاریخ}  {مبلغ}  {واحد}  {بازه}  {مانده}  {فروشگاه}  {تلفن}";

        /// <summary>ذخیره تنظیمات در پایگاه داده (فقط کاربر اصلی)</summary>
        public static void Save(MessengerSettings s)
        {
            // The access check runs before any Set, so a refused caller writes nothing.
            if (!clsAccess.IsMain)
                throw new AccessDeniedException("تنظیمات پیام‌رسان‌ها را فقط کاربر اصلی می‌تواند ثبت یا ویرایش کند.");
            Set("TelegramToken", Encrypt(s.TelegramToken));
            Set("BaleToken", Encrypt(s.BaleToken));
            Set("RubikaToken", Encrypt(s.RubikaToken));
            Set("TelegramProxy", (s.TelegramProxy ?? "").Trim());
            Set("TelegramApiUrl", (s.TelegramApiUrl ?? "").Trim());
            Set("BaleApiUrl", (s.BaleApiUrl ?? "").Trim());
            Set("WhatsAppGateway", s.WhatsAppGateway ?? "");
            // An empty or null dictionary is stored as "", which Load reads back as an empty
            // dictionary.
            Set("WhatsAppFields", s.WhatsAppFields == null || s.WhatsAppFields.Count == 0 ? "" : Encrypt(Newtonsoft.Json.JsonConvert.SerializeObject(s.WhatsAppFields)));
            Set("InvoiceText", s.InvoiceText ?? "");
            Set("StatementText", s.StatementText ?? "");
            Set("ReceiptText", s.ReceiptText ?? "");
            Set("SendAsImage", s.SendAsImage ? "1" : "0");
            Set("SlipEnabled", s.SlipEnabled ? "1" : "0");
            Set("SlipReply", s.SlipReply ? "1" : "0");
            Set("SlipWhatsApp", s.SlipWhatsApp ? "1" : "0");
            // This uses the same 20..600 clamp as Load, so the stored value always lies in range.
            Set("SlipWhatsAppSeconds", Math.Max(20, Math.Min(600, s.SlipWhatsAppSeconds)).ToString());
            Set("InvoiceLayout", s.InvoiceLayout.ToString());
        }

        private static void Set(string name, string value)
        {
            clsOption.TextOptionSet(Prefix + name, value ?? "");
        }

        /// <summary>
        /// The value is trimmed before encoding. A blank value stays "", which Decrypt returns
        /// directly without decoding.
        /// </summary>
        private static string Encrypt(string value)
        {
            value = (value ?? "").Trim();
            return value.Length == 0 ? "" : clsPrinter.SavePrinterName(value);
        }

        private static string Decrypt(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            // Trailing NUL characters are removed from the decoded text. Any exception yields "",
            // so an undecodable token reads as not set.
            try { return clsPrinter.ReturnPrinterName(value).TrimEnd('\0'); }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// شماره همراه به شکل بین‌المللی بدون صفر و «+»؛ مثلاً <c>09121234567</c> ← <c>989121234567</c>
        /// </summary>
        /// <remarks>
        /// برای شماره نامعتبر null برمی‌گرداند
        /// </remarks>
        public static string InternationalPhone(string phone)
        {
            string raw = clsSms.Latin(phone ?? "").Trim();
            // The leading "+" is noted here, before all non-digits are stripped on the next line.
            bool plus = raw.StartsWith("+");
            string digits = new string(raw.Where(char.IsDigit).ToArray());
            if (digits.Length == 0) return null;
            // Examples: "0044…" drops the 00. For a number with no "+", "09121234567" (11 digits
            // starting with 0) becomes "989121234567", and "9121234567" (10 digits starting with
            // 9) gets "98" prepended. A number that starts with "+" keeps its digits as they are.
            if (digits.StartsWith("00")) digits = digits.Substring(2);
            else if (!plus)
            {
                if (digits.StartsWith("0") && digits.Length == 11) digits = "98" + digits.Substring(1);
                else if (digits.StartsWith("9") && digits.Length == 10) digits = "98" + digits;
            }
            // The length check runs after the rewriting, so "12345" returns null while
            // "989121234567" (12 digits) passes.
            if (digits.Length < 10 || digits.Length > 15) return null;
            return digits;
        }

        /// <summary>نمایش شماره با ارقام فارسی و شکل داخلی</summary>
        public static string DisplayPhone(string international)
        {
            if (string.IsNullOrEmpty(international)) return "";
            // "989121234567" becomes "09121234567". Any other number, such as "441234567890",
            // becomes "+441234567890". The result is then passed to clsDigits.Convert.
            string local = international.StartsWith("98") && international.Length == 12 ? "0" + international.Substring(2) : "+" + international;
            return clsDigits.Convert(local);
        }

        /// <summary>جای‌گذاری جای‌نماها در متن — جای‌نماهای ناشناخته همان‌طور می‌مانند</summary>
        public static string Expand(string template, IDictionary<string, string> values)
        {
            // A null template acts as "". Keys are replaced in dictionary order, so a value that
            // contains braces matching a later key is replaced again. The result is trimmed at
            // both ends.
            StringBuilder sb = new StringBuilder(template ?? "");
            if (values != null)
                foreach (KeyValuePair<string, string> pair in values)
                    sb.Replace("{" + pair.Key + "}", pair.Value ?? "");
            return sb.ToString().Trim();
        }

        /// <summary>جای‌نماهای مشترک‌قابل‌استفاده در همه انواع پیام — مقدار تلفن با ارقام فارسی</summary>
        public static Dictionary<string, string> CommonValues()
        {
            // Each value is read in its own try block, so a failure on one leaves only that key as
            // "" and the others are still filled.
            Dictionary<string, string> values = new Dictionary<string, string>();
            try { values["فروشگاه"] = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { values["فروشگاه"] = ""; }
            try { values["تلفن"] = clsDigits.Convert((clsOption.StoreTel ?? "").Trim()); } catch (Exception) { values["تلفن"] = ""; }
            try { values["واحد"] = (clsOption.UnitPrice ?? "").Trim(); } catch (Exception) { values["واحد"] = ""; }
            return values;
        }

        /// <summary>فهرست کانال‌ها به ترتیب نمایش در تنظیمات</summary>
        public static readonly MessengerChannel[] Channels =
        {
            MessengerChannel.WhatsApp, MessengerChannel.Bale, MessengerChannel.Telegram
        };
    }
}
