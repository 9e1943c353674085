/*
 * Holds the appointment settings: role labels, notification switches and timing, receipt options
 * and message templates, each with a default in its field initializer. Load starts from a fresh
 * default instance and overrides each field from the options store under a key prefixed "Appt.". A
 * field keeps its default when its key is missing, unreadable or unparsable. Save writes every
 * field back in the same text encoding and drops the cache. Current hands out one shared instance
 * and reloads it when the connection string changes or after 30 seconds. RemindList turns the
 * free-text reminder hours into a short, sorted list of integers.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// تنظیمات نوبت‌دهی. همه با پیشوند Appt. و با
    /// clsOption.TextOptionSet / TextOptionGet ذخیره می‌شوند.
    /// </summary>
    public sealed class ApptSettings
    {
        // ---- نام پیش‌فرض نقش‌ها (کاربر می‌تواند با تنظیمات عوض کند) ----
        public string BookingLabel        = "نوبت";
        /// <summary>
        /// Labels are read through ApptText, so changing them here renames the roles wherever that
        /// class is used.
        /// </summary>
        public string ProviderLabel       = "ارائه‌دهنده";
        public string ClientLabel         = "مشتری";

        // ---- پیام‌رسانی ----
        public bool   NotifyEnabled        = true;     // feature on/off
        /// <summary>
        /// Per-channel switches, stored independently of NotifyEnabled and NotifyAllChannels. Each
        /// is a plain flag saved as "1" or "0".
        /// </summary>
        public bool   NotifySms            = true;     // کانال‌های ارسال
        public bool   NotifyBale           = true;
        public bool   NotifyTelegram       = true;
        public bool   NotifyWhatsApp       = true;
        public bool   NotifyAllChannels    = false;
        public bool   SendConfirm          = true;     // ارسال هنگام ثبت
        public bool   SendCancel           = true;     // ارسال هنگام لغو
        public bool   SendMove             = true;     // ارسال هنگام جابه‌جایی
        public bool   SendReminder         = true;     // ارسال یادآوری خودکار
        /// <summary>
        /// Free text parsed by RemindList, which accepts Persian digits and several separators and
        /// keeps at most three values.
        /// </summary>
        public string RemindHours          = "24,2";   // ساعت‌های یادآوری پیش از نوبت
        /// <summary>
        /// With the defaults the quiet window runs from 22 to 8, so From is larger than To and the
        /// window spans midnight. Both are plain integers with no range check in this class.
        /// </summary>
        public int    QuietFrom            = 22;       // از این ساعت به بعد صبر می‌کند
        public int    QuietTo              = 8;        // تا این ساعت صبر می‌کند

        // ---- ارائه‌دهنده ----
        public bool   NotifyProvider       = true;     // ایا به ارائه‌دهنده خبر بدهد؟
        public bool   ProviderAgenda       = true;     // برنامه روزانه به ارائه‌دهنده
        /// <summary>
        /// An hour of the day stored as an integer with no bounds applied on load or save.
        /// </summary>
        public int    AgendaHour           = 7;        // ساعت ارسال برنامه روزانه

        // ---- کار داخلی ----
        public bool   AutoReplace          = false;    // پر کردن خودکار زمان آزادشده
        public bool   OfferWaiting         = true;     // اول به نوبت‌های انتظار پیشنهاد می‌شود
        public bool   SkipHolidays         = true;     // روزهای تعطیل نوبت نمی‌پذیرند
        public bool   AllowPast            = true;     // نوبت در گذشته
        /// <summary>
        /// ReceiptMode and ReceiptWidthMm are stored as integers and are not checked against the
        /// listed values here.
        /// </summary>
        public int    ReceiptMode          = 0;        // 0=بدون رسید  1=حرارتی  2=A5
        public int    ReceiptWidthMm       = 80;       // پهنای کاغذ حرارتی: 58 یا 80
        public string ReceiptFooter        = "لطفاً ۱۰ دقیقه زودتر مراجعه فرمایید. در صورت عدم امکان حضور، از قبل اطلاع دهید.";
        public bool   StartupToday         = true;     // در آغاز به امروز برود
        /// <summary>سند پس از ثبت نوبت.</summary>
        public int    InvoiceAfterBooking  = 0;

        /// <summary>متن‌های پیش‌فرض پیام‌ها.</summary>
        public const string DefaultTextConfirm =
            "{نام} عزیز، سلام\n{نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} ثبت شد.\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
        public const string DefaultTextReminder =
            "{نام} عزیز، سلام\nیادآوری {نوبت} شما نزد {ارائه_دهنده}: {روز} {تاریخ} ساعت {ساعت}.\nشماره پیگیری: {شماره}\nدر صورت عدم امکان حضور لطفاً اطلاع دهید.\n{فروشگاه} {تلفن}";
        public const string DefaultTextCancelClient =
            "{نام} عزیز، {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} (شماره {شماره}) لغو شد.\n{فروشگاه} {تلفن}";
        public const string DefaultTextCancelProvider =
            "{نام} عزیز، سلام\nمتأسفانه {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} (شماره {شماره}) توسط ما لغو شد.{علت}\nبرای دریافت {نوبت} جدید تماس بگیرید.\n{فروشگاه} {تلفن}";
        public const string DefaultTextMove =
            "{نام} عزیز، سلام\n{نوبت} شما نزد {ارائه_دهنده} از {قبلی_روز} {قبلی_تاریخ} ساعت {قبلی_ساعت} به {روز} {تاریخ} ساعت {ساعت} تغییر کرد.{علت}\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
        public const string DefaultTextOffer =
            "{نام} عزیز، سلام\nیک {نوبت} خالی نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} پیش آمد. برای رزرو با ما تماس بگیرید.\n{فروشگاه} {تلفن}";
        public const string DefaultTextReplaced =
            "{نام} عزیز، سلام\nبه‌دلیل خالی شدن زمان، {نوبت} شما نزد {ارائه_دهنده} برای {روز} {تاریخ} ساعت {ساعت} ثبت شد.\nشماره پیگیری: {شماره}\n{فروشگاه} {تلفن}";
        public const string DefaultTextProvider =
            "{نوبت} تازه: {نام} - {روز} {تاریخ} ساعت {ساعت} {خدمت}";
        public const string DefaultTextAgenda =
            "برنامه {نوبت}های امروز ({تاریخ}): {تعداد} مورد\n{فهرست}";

        /// <summary>
        /// Each template starts from its Default constant. Load replaces it only when the stored
        /// text is non-blank.
        /// </summary>
        public string TextConfirm = DefaultTextConfirm;
        public string TextReminder = DefaultTextReminder;
        public string TextCancelClient = DefaultTextCancelClient;
        public string TextCancelProvider = DefaultTextCancelProvider;
        public string TextMove = DefaultTextMove;
        public string TextOffer = DefaultTextOffer;
        public string TextReplaced = DefaultTextReplaced;
        public string TextProvider = DefaultTextProvider;
        public string TextAgenda = DefaultTextAgenda;

        // ----------------------------------------------------------------
        // حوزه فعالیت: نام نقش‌ها و پیام‌های آماده
        // ----------------------------------------------------------------
        /// <summary>
        /// پیش‌تنظیم‌های نام نقش‌ها برای هر حوزه فعالیت:
        /// نام حوزه، نوبت، ارائه‌دهنده، مراجع.
        /// </summary>
        public static readonly string[][] Presets = new[]
        {
            new[] { "عمومی",            "نوبت", "ارائه‌دهنده", "مشتری" },
            new[] { "مطب پزشک",         "نوبت", "پزشک",        "بیمار" },
            new[] { "دندانپزشکی",       "نوبت", "دندانپزشک",   "بیمار" },
            new[] { "آرایشگاه و سالن زیبایی", "نوبت", "آرایشگر", "مشتری" },
            new[] { "مشاوره و وکالت",   "وقت مشاوره", "مشاور", "مراجع" },
            new[] { "تعمیرگاه و خدمات فنی", "وقت", "تکنسین",   "مشتری" },
            new[] { "آموزشگاه و مربی", "وقت کلاس", "مربی",      "هنرجو" },
            new[] { "ویزیت بازاریابی",  "وقت ویزیت", "ویزیتور", "مشتری" }
        };

        /// <summary>جانگهدارهای پشتیبانی‌شده در پیام‌های پیام‌رسانی.</summary>
        public const string PlaceholderHelp =
            "{نام}  {نوبت}  {ارائه_دهنده}  {روز}  {تاریخ}  {ساعت}  {شماره}  {خدمت}  {علت}  {قبلی_روز}  {قبلی_تاریخ}  {قبلی_ساعت}  {فروشگاه}  {تلفن}  {واحد}";

        /// <summary>
        /// Prepended to every key in both Load and Save, so TextConfirm is stored as
        /// "Appt.TextConfirm"; renaming a key orphans the old stored value.
        /// </summary>
        private const string Prefix = "Appt.";
        /// <summary>
        /// Cache state is static and shared by every caller, with no locking around it.
        /// </summary>
        private static ApptSettings cached;
        private static DateTime cachedAt = DateTime.MinValue;
        private static string cachedFor = "";

        public static ApptSettings Current
        {
            get
            {
                // با تغییر رشته اتصال یا پس از ۳۰ ثانیه دوباره خوانده می‌شود.
                string conn = clsPublic.strConnectionString ?? "";
                // Example: after a load at 10:00:00, a read at 10:00:20 returns the same object
                // and one at 10:00:31 reloads. Callers share that object, so changing its fields
                // changes what others see until the next reload.
                if (cached == null || cachedFor != conn || (DateTime.Now - cachedAt).TotalSeconds > 30)
                {
                    cached = Load();
                    cachedFor = conn;
                    cachedAt = DateTime.Now;
                }
                return cached;
            }
        }

        public static ApptSettings Load()
        {
            ApptSettings s = new ApptSettings();
            // With no connection string the defaults are returned and the store is never touched.
            if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return s;

            Func<string, string> raw = name =>
            {
                // Any exception from the store is treated as a missing value, so a failed read
                // falls back to the field's default instead of propagating.
                try { return clsOption.TextOptionGet(Prefix + name); }
                catch (Exception) { return null; }
            };
            Func<string, bool, bool> b = (name, def) =>
            {
                string v = raw(name);
                // Only the exact text "1" reads as true. Any other stored text, including "true",
                // reads as false, and a missing key keeps the default.
                return v == null ? def : v == "1";
            };
            Func<string, int, int> i = (name, def) =>
            {
                int n;
                string v = raw(name);
                // Parsed with the invariant culture. A stored value like "abc" or "" keeps the
                // default.
                return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : def;
            };
            Func<string, string, string> t = (name, def) =>
            {
                string v = raw(name);
                // Blank or whitespace-only stored text counts as missing, so clearing a label or
                // template in storage restores the built-in text on the next load.
                return string.IsNullOrWhiteSpace(v) ? def : v;
            };

            s.BookingLabel  = t("BookingLabel", s.BookingLabel);
            s.ProviderLabel = t("ProviderLabel", s.ProviderLabel);
            s.ClientLabel   = t("ClientLabel", s.ClientLabel);

            s.NotifyEnabled     = b("NotifyEnabled", s.NotifyEnabled);
            s.NotifySms         = b("NotifySms", s.NotifySms);
            s.NotifyBale        = b("NotifyBale", s.NotifyBale);
            s.NotifyTelegram    = b("NotifyTelegram", s.NotifyTelegram);
            s.NotifyWhatsApp    = b("NotifyWhatsApp", s.NotifyWhatsApp);
            s.NotifyAllChannels = b("NotifyAllChannels", s.NotifyAllChannels);
            s.SendConfirm  = b("SendConfirm", s.SendConfirm);
            s.SendCancel   = b("SendCancel", s.SendCancel);
            s.SendMove     = b("SendMove", s.SendMove);
            s.SendReminder = b("SendReminder", s.SendReminder);
            s.RemindHours  = t("RemindHours", s.RemindHours);
            s.QuietFrom    = i("QuietFrom", s.QuietFrom);
            s.QuietTo      = i("QuietTo", s.QuietTo);

            s.NotifyProvider = b("NotifyProvider", s.NotifyProvider);
            s.ProviderAgenda = b("ProviderAgenda", s.ProviderAgenda);
            s.AgendaHour     = i("AgendaHour", s.AgendaHour);

            s.AutoReplace    = b("AutoReplace", s.AutoReplace);
            s.OfferWaiting   = b("OfferWaiting", s.OfferWaiting);
            s.SkipHolidays   = b("SkipHolidays", s.SkipHolidays);
            s.AllowPast      = b("AllowPast", s.AllowPast);
            s.ReceiptMode    = i("ReceiptMode", s.ReceiptMode);
            s.ReceiptWidthMm = i("ReceiptWidthMm", s.ReceiptWidthMm);
            // Reads the raw value rather than going through t, so an empty stored footer stays
            // empty instead of reverting to the default; only a missing key gives the default.
            s.ReceiptFooter  = raw("ReceiptFooter") ?? s.ReceiptFooter;
            s.StartupToday   = b("StartupToday", s.StartupToday);
            s.InvoiceAfterBooking = i("InvoiceAfterBooking", s.InvoiceAfterBooking);

            s.TextConfirm        = t("TextConfirm", s.TextConfirm);
            s.TextReminder       = t("TextReminder", s.TextReminder);
            s.TextCancelClient   = t("TextCancelClient", s.TextCancelClient);
            s.TextCancelProvider = t("TextCancelProvider", s.TextCancelProvider);
            s.TextMove           = t("TextMove", s.TextMove);
            s.TextOffer          = t("TextOffer", s.TextOffer);
            s.TextReplaced       = t("TextReplaced", s.TextReplaced);
            s.TextProvider       = t("TextProvider", s.TextProvider);
            s.TextAgenda         = t("TextAgenda", s.TextAgenda);
            return s;
        }

        /// <summary>
        /// Mirrors Load key for key: bools as "1"/"0", ints as invariant text, and null strings as
        /// "". Because Load treats blank text as missing, saving an empty label, template or
        /// RemindHours brings back the default on the next load. ReceiptFooter is the exception and
        /// stays empty.
        /// </summary>
        public static void Save(ApptSettings s)
        {
            Action<string, string> p = (name, value) => clsOption.TextOptionSet(Prefix + name, value ?? "");
            Func<bool, string> b = v => v ? "1" : "0";
            Func<int, string> i = v => v.ToString(CultureInfo.InvariantCulture);

            p("BookingLabel", s.BookingLabel);
            p("ProviderLabel", s.ProviderLabel);
            p("ClientLabel", s.ClientLabel);

            p("NotifyEnabled", b(s.NotifyEnabled));
            p("NotifySms", b(s.NotifySms));
            p("NotifyBale", b(s.NotifyBale));
            p("NotifyTelegram", b(s.NotifyTelegram));
            p("NotifyWhatsApp", b(s.NotifyWhatsApp));
            p("NotifyAllChannels", b(s.NotifyAllChannels));
            p("SendConfirm", b(s.SendConfirm));
            p("SendCancel", b(s.SendCancel));
            p("SendMove", b(s.SendMove));
            p("SendReminder", b(s.SendReminder));
            p("RemindHours", s.RemindHours);
            p("QuietFrom", i(s.QuietFrom));
            p("QuietTo", i(s.QuietTo));

            p("NotifyProvider", b(s.NotifyProvider));
            p("ProviderAgenda", b(s.ProviderAgenda));
            p("AgendaHour", i(s.AgendaHour));

            p("AutoReplace", b(s.AutoReplace));
            p("OfferWaiting", b(s.OfferWaiting));
            p("SkipHolidays", b(s.SkipHolidays));
            p("AllowPast", b(s.AllowPast));
            p("ReceiptMode", i(s.ReceiptMode));
            p("ReceiptWidthMm", i(s.ReceiptWidthMm));
            p("ReceiptFooter", s.ReceiptFooter);
            p("StartupToday", b(s.StartupToday));
            p("InvoiceAfterBooking", i(s.InvoiceAfterBooking));

            p("TextConfirm", s.TextConfirm);
            p("TextReminder", s.TextReminder);
            p("TextCancelClient", s.TextCancelClient);
            p("TextCancelProvider", s.TextCancelProvider);
            p("TextMove", s.TextMove);
            p("TextOffer", s.TextOffer);
            p("TextReplaced", s.TextReplaced);
            p("TextProvider", s.TextProvider);
            p("TextAgenda", s.TextAgenda);

            // Dropping the cache makes the next Current read call Load, so saved values take
            // effect at once rather than after up to 30 seconds.
            cached = null;
        }

        /// <summary>یادآوری‌ها به ساعت.</summary>
        public List<int> RemindList()
        {
            // First converts Persian and Arabic digits to Latin, then splits on comma, Arabic
            // comma, space, semicolon and slash. It keeps whole numbers from 1 to 720 (24 * 30)
            // and drops duplicates. The result is sorted largest first and cut to three. Example:
            // "۲, 24،2;48/0" gives 2, 24 and 48 (the 0 and the second 2 are dropped), sorted to
            // 48, 24, 2. The default "24,2" gives [24, 2].
            List<int> list = new List<int>();
            foreach (string part in ApptTime.Latin(RemindHours ?? "").Split(new[] { ',', '،', ' ', ';', '/' },
                StringSplitOptions.RemoveEmptyEntries))
            {
                int h;
                if (int.TryParse(part, out h) && h > 0 && h <= 24 * 30 && !list.Contains(h))
                    list.Add(h);
            }
            list.Sort((a, b) => b.CompareTo(a));
            return list.Take(3).ToList();
        }
    }
}
