/*
 * Holds a fixed, hand-written catalog of the feed record types and the command kinds the API
 * accepts. Each entry has a Persian title and description, and each command also has a sample JSON
 * body. Records and Commands are static arrays built once when the class is first used, and Json()
 * turns them, together with Version, into one JObject with "version", "records" and "commands".
 * MissingFeedTypes() uses reflection to compare the record types with the string constants of
 * clsMobileStore, so a type added there but not here shows up in its result. IsLocalQuery()
 * answers from its own fixed list of kinds, not from the Command entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Mobile;

namespace BellaVan.Classes.OpenApi
{
    /// <summary>
    /// فهرست موجودیت‌های فید و فرمان‌هایی که API می‌پذیرد، با عنوان و توضیح فارسی و نمونه‌ی هر فرمان.
    ///
    /// اگر نوع تازه‌ای به clsMobileStore اضافه شود و اینجا نیاید، در MissingFeedTypes دیده می‌شود.
    /// </summary>
    static class clsOpenApiCatalog
    {
        /// <summary>
        /// Emitted as the top-level "version" by Json(). Because it is a const, its value is
        /// compiled into any other assembly that reads it, and that assembly must be rebuilt to see
        /// a change.
        /// </summary>
        public const int Version = 4;

        /// <summary>
        /// Describes one feed record type in the catalog. Its members are public mutable fields, so
        /// code anywhere in the assembly can change the shared instances in Records.
        /// </summary>
        public sealed class Record
        {
            /// <summary>
            /// MissingFeedTypes matches Type case-sensitively against clsMobileStore constants. Id
            /// is free text passed through unchanged: it may be a key column name such as
            /// CustomerID, a fixed value such as "1", or a note on the id format.
            /// </summary>
            public string Type, Title, Description, Id;
            /// <summary>
            /// Each inner array is a [name, title] pair built by F. Json() reads only indexes 0 and
            /// 1, so a hand-written array with fewer than two elements would throw
            /// IndexOutOfRangeException while the catalog is being built.
            /// </summary>
            public string[][] Fields;
        }

        /// <summary>
        /// Describes one accepted command kind with its sample body. Like Record, its fields are
        /// public and mutable.
        /// </summary>
        public sealed class Command
        {
            /// <summary>
            /// Kind is the dotted name a caller sends, such as invoice.create. Nothing here checks
            /// that kinds are unique.
            /// </summary>
            public string Kind, Title, Description;
            /// <summary>
            /// Emitted as "query" by Json(). IsLocalQuery does not read it, and its list differs
            /// from the entries marked true.
            /// </summary>
            public bool Query;
            /// <summary>
            /// Holds a sample request body that is parsed once while the class initializes. Several
            /// kinds use an empty JObject instead of a sample.
            /// </summary>
            public JObject Example;
        }

        /// <summary>
        /// Builds one field pair that is always two elements long, which is the shape Json()
        /// indexes into.
        /// </summary>
        static string[] F(string name, string text) { return new[] { name, text }; }

        /// <summary>
        /// Static field initializers run in textual order, so Records is complete before Commands
        /// is built. In each Fields list, the field names are the JSON keys for that type and the
        /// Persian text is only a label. Json() emits the types in this array order. Day and Profit
        /// are keyed by an eight-digit yyyyMMdd date. Schema uses 1 for the person form and 2 for
        /// the product form, and these are the forms whose keys customer.create and product.create
        /// values use.
        /// </summary>
        public static readonly Record[] Records = new[]
        {
            new Record { Type = "Customer", Title = "اشخاص", Id = "CustomerID",
                Description = "مشتری، تأمین‌کننده و هر طرف حساب؛ با مانده‌ی حساب",
                Fields = new[] { F("code", "کد شخص"), F("name", "نام"), F("mobile", "موبایل"), F("tel", "تلفن"),
                    F("address", "نشانی"), F("nationalCode", "کد/شناسه‌ی ملی"), F("active", "فعال"),
                    F("deleted", "وضعیت حذف (Recycle)"), F("groupId", "گروه"), F("balance", "مانده: مثبت بدهکار، منفی بستانکار"),
                    F("values", "همه‌ی فیلدهای فرم شخص (ثابت و سفارشی) با کلید تعریف فرم Schema/1"),
                    F("locations", "موقعیت‌ها (برچسب‌ها)") } },
            new Record { Type = "Product", Title = "کالا و خدمات", Id = "ProductID",
                Description = "کالا، گروه کالا، قیمت‌ها و موجودی",
                Fields = new[] { F("code", "کد کالا"), F("name", "نام"), F("barcode", "بارکد"), F("isGroup", "گروه است"),
                    F("groupId", "گروه"), F("type", "نوع (کالا / خدمت)"), F("stock", "موجودی کل"),
                    F("stocks", "موجودی هر انبار {انبار: مقدار}"),
                    F("prices", "قیمت‌ها: unit فروش، single تک، cooperation همکار، major عمده، agency نمایندگی"),
                    F("pointOfOrder", "نقطه‌ی سفارش"), F("profitAmount", "سود مبلغی"), F("profitPercent", "سود درصدی"),
                    F("deleted", "حذف شده"), F("values", "فیلدهای فرم کالا با کلید Schema/2") } },
            new Record { Type = "Invoice", Title = "فاکتورها", Id = "InvoiceID",
                Description = "فاکتور خرید، فروش، برگشتی، پیش‌فاکتور، ارزی و امانی با ردیف‌ها",
                Fields = new[] { F("type", "نوع: 1 خرید، 2 فروش، 3 برگشت از خرید، 4 برگشت از فروش، 5 خرید ارزی، 6 پیش‌فاکتور، 11 فروش ارزی، 15 تا 18 امانی"),
                    F("number", "شماره‌ی سند"), F("date", "تاریخ میلادی ISO"), F("customerId", "طرف حساب"), F("customerName", "نام طرف حساب"),
                    F("total", "مبلغ قابل پرداخت"), F("discount", "تخفیف فاکتور"), F("transfer", "هزینه‌ی حمل"),
                    F("live", "سند زنده (حذف یا اصلاح‌شده نیست)"),
                    F("rows", "ردیف‌ها: productId, quantity, unitPrice, discount, taxPercent, net, repositoryId, serials"),
                    F("currency", "ارز {id, rate, foreignTotal}"), F("custom", "فیلدهای سفارشی فاکتور"), F("sourceId", "فاکتور مبدأ (برگشت یا تبدیل امانی)") } },
            new Record { Type = "Account", Title = "اسناد دریافت و پرداخت", Id = "AccountID",
                Description = "دریافت، پرداخت، هزینه و سندهای خودکار فاکتور؛ با ردیف‌ها و چک‌ها",
                Fields = new[] { F("type", "نوع سند"), F("number", "شماره"), F("date", "تاریخ"), F("customerId", "طرف حساب"),
                    F("automatic", "سند خودکار فاکتور"), F("invoiceId", "فاکتور مربوط"),
                    F("rows", "ردیف‌ها: index, debitId, creditId, debit, creditor, bankId, kind, checks[]"), F("live", "سند زنده") } },
            new Record { Type = "Schema", Title = "تعریف فرم‌ها", Id = "1 = فرم اشخاص، 2 = فرم کالا",
                Description = "فیلدها، فیلدهای سفارشی، تب‌ها و گزینه‌های فهرست؛ برای ساختن فرم ثبت شخص و کالا",
                Fields = new[] { F("fields", "فیلدها با key، title، type، required"), F("version", "نسخه‌ی تعریف (در customer.create / product.create بفرستید)") } },
            new Record { Type = "Day", Title = "جمع روزانه", Id = "تاریخ yyyyMMdd",
                Description = "جمع فروش، خرید، برگشتی، دریافت، پرداخت و هزینه‌ی هر روز (برای گزارش هر بازه)",
                Fields = new[] { F("ops", "جمع هر عملیات"), F("products", "فروش خالص هر کالا"), F("expenses", "هزینه به تفکیک حساب") } },
            new Record { Type = "Profit", Title = "سود روزانه", Id = "تاریخ yyyyMMdd",
                Description = "سود و بهای تمام‌شده‌ی فروش هر روز به تفکیک کالا و روش بهای تمام‌شده (نیاز به دسترسی دیدن بهای تمام‌شده)",
                Fields = new[] { F("products", "هر کالا: فروش، بهای تمام‌شده در ۵ روش") } },
            new Record { Type = "Fund", Title = "وضعیت صندوق و بانک", Id = "1",
                Description = "مانده‌ی صندوق‌ها، حساب‌های بانکی و چک‌ها (نیاز به دسترسی دیدن مانده‌ی بانک)",
                Fields = new[] { F("cash", "صندوق‌ها"), F("banks", "بانک‌ها"), F("checks", "چک‌ها") } },
            new Record { Type = "Checks", Title = "چک‌های سررسید", Id = "1",
                Description = "فهرست چک‌های دریافتی و پرداختی با سررسید و وضعیت",
                Fields = new[] { F("items", "چک‌ها: number, amount, due, bank, person, status") } },
            new Record { Type = "Note", Title = "یادداشت و یادآوری", Id = "NoteID",
                Description = "یادداشت‌های تقویم کاربر API",
                Fields = new[] { F("text", "متن"), F("date", "تاریخ"), F("remindAt", "زمان یادآوری"), F("done", "انجام شده") } },
            new Record { Type = "Installment", Title = "پرونده‌ی اقساط", Id = "PlanID",
                Description = "فروش اقساطی: قسط‌ها، سررسید و پرداخت‌شده",
                Fields = new[] { F("rows", "قسط‌ها: due, amount, paid") } },
            new Record { Type = "Payroll", Title = "لیست حقوق", Id = "PayrollID",
                Description = "لیست حقوق ثبت‌شده‌ی هر ماه با ردیف هر کارمند",
                Fields = new[] { F("rows", "ردیف کارمندان با همه‌ی ستون‌های مبلغ") } },
            new Record { Type = "Appt", Title = "نوبت‌ها", Id = "BookingID",
                Description = "نوبت‌دهی: نوبت‌های ۹۰ روز اخیر به بعد",
                Fields = new[] { F("providerId", "ارائه‌دهنده"), F("customerId", "شخص"), F("date", "روز"), F("start", "شروع (دقیقه از نیمه‌شب)"), F("status", "وضعیت") } },
            new Record { Type = "ApptWait", Title = "لیست انتظار نوبت", Id = "WaitID",
                Description = "درخواست‌های لیست انتظار نوبت‌دهی",
                Fields = new[] { F("customerId", "شخص"), F("providerId", "ارائه‌دهنده") } },
            new Record { Type = "ApptSetup", Title = "برنامه‌ی نوبت‌دهی", Id = "1",
                Description = "ارائه‌دهنده‌ها، ساعت کاری و تنظیمات نوبت‌دهی",
                Fields = new[] { F("providers", "ارائه‌دهنده‌ها و برنامه‌ی هفتگی") } },
        };

        /// <summary>
        /// Each Example is parsed from a string literal by J or JObject.Parse during class
        /// initialization. A malformed literal throws at that point, and every later access to the
        /// class then fails with TypeInitializationException. In the appointment examples, start is
        /// minutes from midnight: 570 is 570 / 60 = 9.5, which is 9:30, and 660 is 11:00. The edit,
        /// update and delete examples for invoices, receipts, payments, people and products carry
        /// entityId plus baseVersion, which is the record version last seen. The note kinds take
        /// entityId alone.
        /// </summary>
        public static readonly Command[] Commands = new[]
        {
            new Command { Kind = "invoice.create", Title = "ثبت فاکتور",
                Description = "فاکتور فروش، خرید، برگشتی، پیش‌فاکتور یا امانی با سند حسابداری؛ type: sale | purchase | sale_return | purchase_return | pre | consign_sale | consign_buy | consign_return_sale | consign_return_buy",
                Example = J("{\"type\":\"sale\",\"partyId\":12,\"date\":\"2026-11-08\",\"description\":\"سفارش سایت #1001\",\"rows\":[{\"productId\":5,\"quantity\":2,\"unitPrice\":1500000,\"discountPercent\":0,\"tax\":true}],\"settle\":\"\",\"cash\":0,\"card\":0}") },
            new Command { Kind = "invoice.edit", Title = "اصلاح فاکتور",
                Description = "با entityId و baseVersion (نسخه‌ی رکوردی که دیده‌اید)؛ اگر در این فاصله عوض شده باشد state = conflict",
                Example = J("{\"entityId\":345,\"baseVersion\":10234,\"rows\":[{\"productId\":5,\"quantity\":3,\"unitPrice\":1500000}]}") },
            new Command { Kind = "invoice.delete", Title = "حذف فاکتور",
                Description = "با entityId و baseVersion؛ deleteReceipts برای حذف دریافت‌های تسویه",
                Example = J("{\"entityId\":345,\"baseVersion\":10234}") },
            new Command { Kind = "receipt.create", Title = "ثبت دریافت",
                Description = "دریافت نقد (cash)، کارت (card)، واریز بانکی (deposits) یا چک (checks) از شخص",
                Example = J("{\"partyId\":12,\"date\":\"2026-11-08\",\"cash\":500000,\"deposits\":[{\"amount\":1000000,\"bankId\":3}],\"description\":\"پرداخت آنلاین سایت\"}") },
            new Command { Kind = "payment.create", Title = "ثبت پرداخت",
                Description = "پرداخت نقد، کارت، بانک یا چک خودمان به شخص",
                Example = J("{\"partyId\":20,\"cash\":2000000}") },
            new Command { Kind = "receipt.edit", Title = "اصلاح دریافت",
                Description = "با entityId، baseVersion و lines[{index, amount}]",
                Example = J("{\"entityId\":77,\"baseVersion\":9001,\"lines\":[{\"index\":1,\"amount\":600000}]}") },
            new Command { Kind = "payment.edit", Title = "اصلاح پرداخت",
                Description = "مثل اصلاح دریافت",
                Example = J("{\"entityId\":78,\"baseVersion\":9002,\"lines\":[{\"index\":1,\"amount\":2500000}]}") },
            new Command { Kind = "receipt.delete", Title = "حذف دریافت",
                Description = "با entityId و baseVersion",
                Example = J("{\"entityId\":77,\"baseVersion\":9001}") },
            new Command { Kind = "payment.delete", Title = "حذف پرداخت",
                Description = "با entityId و baseVersion",
                Example = J("{\"entityId\":78,\"baseVersion\":9002}") },
            new Command { Kind = "customer.create", Title = "ثبت شخص",
                Description = "مقدارهای فرم شخص با کلیدهای Schema/1 (schemaVersion را بفرستید؛ اگر فرم عوض شده باشد state = schema)",
                Example = J("{\"schemaVersion\":3,\"values\":{\"name\":\"مشتری سایت\",\"mob\":\"09121234567\",\"address\":\"تهران\"}}") },
            new Command { Kind = "customer.update", Title = "اصلاح شخص",
                Description = "entityId + baseVersion + values (فقط فیلدهای عوض‌شده)",
                Example = J("{\"entityId\":12,\"baseVersion\":8800,\"schemaVersion\":3,\"values\":{\"address\":\"تهران\"}}") },
            new Command { Kind = "product.create", Title = "ثبت کالا",
                Description = "مقدارهای فرم کالا با کلیدهای Schema/2",
                Example = J("{\"schemaVersion\":2,\"values\":{\"name\":\"کالای تازه\",\"barcode\":\"6260000000001\",\"single\":\"1200000\"}}") },
            new Command { Kind = "product.update", Title = "اصلاح کالا",
                Description = "entityId + baseVersion + values",
                Example = J("{\"entityId\":5,\"baseVersion\":8700,\"schemaVersion\":2,\"values\":{\"single\":\"1300000\"}}") },
            new Command { Kind = "note.create", Title = "ثبت یادداشت / یادآوری",
                Description = "یادداشت تقویم برای کاربر API",
                Example = J("{\"text\":\"تماس با مشتری\",\"date\":\"2026-11-09\",\"remindAt\":\"2026-11-09T10:00:00\"}") },
            new Command { Kind = "note.update", Title = "اصلاح یادداشت",
                Description = "entityId + فیلدهای تازه",
                Example = JObject.Parse("{\"entityId\":4,\"text\":\"تماس دوباره\"}") },
            new Command { Kind = "note.done", Title = "انجام شد",
                Description = "entityId",
                Example = JObject.Parse("{\"entityId\":4}") },
            new Command { Kind = "note.delete", Title = "حذف یادداشت",
                Description = "entityId",
                Example = JObject.Parse("{\"entityId\":4}") },
            new Command { Kind = "appt.book", Title = "گرفتن نوبت",
                Description = "نوبت‌دهی (نیاز به ماژول نوبت‌دهی)؛ start = دقیقه از نیمه‌شب (۵۷۰ = ۹:۳۰)؛ نوبت هم‌پوشان رد می‌شود",
                Example = J("{\"providerId\":2,\"date\":\"2026-11-10\",\"start\":570,\"customerId\":12,\"service\":\"مشاوره\"}") },
            new Command { Kind = "appt.move", Title = "جابه‌جایی نوبت",
                Description = "entityId + start تازه",
                Example = J("{\"entityId\":90,\"date\":\"2026-11-10\",\"start\":660,\"reason\":\"درخواست مشتری\"}") },
            new Command { Kind = "appt.cancel", Title = "لغو نوبت",
                Description = "entityId",
                Example = J("{\"entityId\":90,\"reason\":\"لغو مشتری\"}") },
            new Command { Kind = "appt.status", Title = "وضعیت نوبت",
                Description = "entityId + status",
                Example = J("{\"entityId\":90,\"status\":2}") },
            new Command { Kind = "appt.wait.add", Title = "افزودن به لیست انتظار",
                Description = "customerId + providerId",
                Example = J("{\"providerId\":2,\"customerId\":12,\"wantDate\":\"2026-11-12\"}") },
            new Command { Kind = "appt.wait.remove", Title = "برداشتن از لیست انتظار",
                Description = "entityId",
                Example = J("{\"entityId\":7}") },
            new Command { Kind = "photo.set", Title = "عکس کالا یا شخص",
                Description = "عکس JPEG به base64 (حداکثر ۴۵۰ کیلوبایت)",
                Example = J("{\"target\":\"product\",\"entityId\":5,\"photo\":\"/9j/4AAQ...\"}") },
            new Command { Kind = "serial.lookup", Title = "جست‌وجوی سریال", Query = true,
                Description = "سابقه و موجودی یک سریال کالا (چیزی ثبت نمی‌کند)",
                Example = J("{\"serial\":\"SN-12345\"}") },
            new Command { Kind = "report.catalog", Title = "فهرست گزارش‌ها", Query = true,
                Description = "گزارش‌هایی که کاربر API اجازه دارد، با گزینه‌هایشان",
                Example = new JObject() },
            new Command { Kind = "report.run", Title = "اجرای گزارش", Query = true,
                Description = "گزارش آماده‌ی دسکتاپ (key از report.catalog)؛ from/to تاریخ میلادی؛ personId برای صورتحساب (key = statement)",
                Example = new JObject() },
            new Command { Kind = "doc.pdf", Title = "PDF فاکتور یا سند", Query = true,
                Description = "چاپ با طرح دفتر (Stimulsoft) به PDF base64؛ invoiceId یا accountId",
                Example = J("{\"invoiceId\":345}") },
            new Command { Kind = "scale.status", Title = "وضعیت ترازوها", Query = true,
                Description = "اتصال‌های ترازو (صدر، محک...)، آخرین دریافت و فاکتورهای معطل (فقط کاربر اصلی)؛ فاکتورهای ثبت‌شده‌ی ترازو در فید invoice هستند",
                Example = new JObject() },
            new Command { Kind = "scale.sync", Title = "دریافت فاکتور ترازو همین حالا",
                Description = "یک دور دریافت فاکتورها و مرجوعی‌های تازه‌ی ترازوها بدون صبر ۳۰ ثانیه؛ pushPrices = true نام و قیمت کالاها را هم به ترازو می‌فرستد",
                Example = J("{\"pushPrices\":false}") },
            new Command { Kind = "check.banks", Title = "بانک‌ها برای چک", Query = true,
                Description = "حساب‌های بانکی خودمان و بانک‌های دیگر (برای checks در دریافت و پرداخت)",
                Example = new JObject() },
            new Command { Kind = "slip.read", Title = "خواندن فیش بانکی", Query = true,
                Description = "تصویر فیش (JPEG/PNG به base64، حداکثر ۶ مگابایت) ← مبلغ ریالی، تاریخ، کد پیگیری، کارت/شبا/حساب و نام دو طرف، نوع و وضعیت، به‌اضافه‌ی match (شخص و حساب بانکی ما که پیدا شد)؛ receipt = false برای فیش پرداخت. چیزی ثبت نمی‌کند",
                Example = J("{\"image\":\"/9j/4AAQ...\",\"receipt\":true}") },
            new Command { Kind = "slip.submit", Title = "ارسال فیش به صندوق فیش‌های دریافتی",
                Description = "هر سیستم (مثلاً رله‌ی وب‌هوک واتس‌اپ) تصویر فیش مشتری را با شماره‌ی موبایل فرستنده می‌دهد؛ مثل پیام ربات خوانده، فرستنده با موبایلش به شخص وصل و در صندوق «فیش‌های دریافتی» برای بازبینی حسابدار می‌ماند (سند ثبت نمی‌شود). messageId برای جلوگیری از ثبت دوباره، channel = whatsapp | bale | telegram | other",
                Example = J("{\"image\":\"/9j/4AAQ...\",\"senderPhone\":\"09121234567\",\"senderName\":\"علی\",\"channel\":\"whatsapp\",\"messageId\":\"3EB0A1\",\"group\":false}") },
            new Command { Kind = "slip.inbox", Title = "فیش‌های دریافتی", Query = true,
                Description = "فیش‌های رسیده (بدون تصویر) با فرستنده، شخص، مبلغ و وضعیت؛ all = true شامل نادیده‌گرفته و تکراری هم می‌شود",
                Example = J("{\"all\":false,\"limit\":100}") },
        };

        /// <summary>نوع‌هایی که در clsMobileStore تعریف شده‌اند اما در این فهرست نیامده‌اند.</summary>
        public static List<string> MissingFeedTypes()
        {
            // Builds the set of catalog types. HashSet<string> uses the default ordinal,
            // case-sensitive comparer here, so a constant "customer" would not match "Customer"
            // and would be reported as missing.
            var listed = new HashSet<string>(Records.Select(r => r.Type));
            // Takes every public static field of clsMobileStore that is a compile-time const
            // string and reads its value with GetRawConstantValue. Static readonly fields are not
            // literals, so they are skipped, while any other public string const there is treated
            // as a feed type too. Values not in the set are returned in the order GetFields yields
            // them, with duplicates kept. An empty list means every such constant is catalogued.
            return typeof(clsMobileStore).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                .Select(f => (string)f.GetRawConstantValue())
                .Where(t => !listed.Contains(t))
                .ToList();
        }

        /// <summary>
        /// Parses a sample body. It is a static method, so the Commands initializer can call it
        /// even though it is declared after the array.
        /// </summary>
        static JObject J(string json) { return JObject.Parse(json); }

        /// <summary>
        /// Returns true for exactly seven kinds, using an exact case-sensitive match. Null or any
        /// other string gives false.
        /// </summary>
        public static bool IsLocalQuery(string kind)
        {
            // This list is kept apart from Command.Query. It includes slip.submit, whose Query is
            // false, and leaves out serial.lookup and scale.status, whose Query is true, so
            // marking a command as a query does not add it here.
            return kind == "report.catalog" || kind == "report.run" || kind == "doc.pdf" || kind == "check.banks"
                || kind == "slip.read" || kind == "slip.submit" || kind == "slip.inbox";
        }

        /// <summary>
        /// Builds a new JObject tree on every call from Version, Records and Commands, keeping
        /// array order. Nothing is cached between calls.
        /// </summary>
        public static JObject Json()
        {
            // Each record becomes {type, title, description, id, fields}, with every field pair
            // turned into {name, title}. Each command becomes {kind, title, description, query,
            // example}. A Record whose Fields is null would make Select throw
            // ArgumentNullException, and the whole catalog would fail.
            return new JObject
            {
                { "version", Version },
                { "records", new JArray(Records.Select(r => new JObject
                    {
                        { "type", r.Type }, { "title", r.Title }, { "description", r.Description }, { "id", r.Id },
                        { "fields", new JArray(r.Fields.Select(f => new JObject { { "name", f[0] }, { "title", f[1] } })) }
                    })) },
                { "commands", new JArray(Commands.Select(c => new JObject
                    {
                        { "kind", c.Kind }, { "title", c.Title }, { "description", c.Description },
                        { "query", c.Query }, { "example", c.Example }
                    })) },
            };
        }
    }
}
