/*
 * Holds the program's catalogue of configurable keyboard shortcuts and keeps the user's changes to
 * them in a per-user registry key. The catalogue covers main-window commands, touch-sale commands,
 * general key hints and per-form actions, and each entry is an Item with a default key. Overrides
 * are read once into a cached dictionary by Load and rewritten in full by Save, which also bumps
 * Version; Get, Set and Reset work on that cache under one shared lock. Find maps a pressed key to
 * an id, ForForm collects (and caches per type) the entries for a form class and its bases, and
 * Owner and FixedOwner report key clashes. IsValid and Describe vet a key combination and turn it
 * into text, and an entry whose effective key is Keys.None counts as unassigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BellaVan
{
    /// <summary>
    /// میانبرهای قابل تنظیم برنامه. همه در یک فهرست واحد هستند و کاربر (از «تنظیمات برنامه»)
    /// می‌تواند کلید آن‌ها را عوض کند؛ تغییرها در رجیستری کاربر ذخیره می‌شوند.
    /// </summary>
    public static class clsShortcutKeys
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER. Load reads it and Save rewrites it, with one DWORD value
        /// per overridden item, named by the item's Id.
        /// </summary>
        private const string RegistryPath = @"Software\NorroraSetting\ShortcutKeys";

        /// <summary>قلم یک میانبر در فهرست «تنظیمات برنامه».</summary>
        public sealed class Item
        {
            /// <summary>
            /// Unique key for the item: it is the name of the registry value and the key of the
            /// override dictionary, and Owner compares it to skip the item itself.
            /// </summary>
            public string Id;
            /// <summary>
            /// Decides which lookup sees the item. Items, Find and Owner compare only within one
            /// scope, FixedOwner looks only at General, and ForForm looks only at Form.
            /// </summary>
            public Scope Scope;
            /// <summary>
            /// Heading the item is listed under. It is stored here and not read by any lookup in
            /// this class.
            /// </summary>
            public string Group;
            /// <summary>
            /// Text shown for the item. Like Group, it is only carried along here.
            /// </summary>
            public string Title;

            /// <summary>کلید پیش‌فرض (بدون تنظیم)؛ کلید صفر یعنی تعریف نشده.</summary>
            public Keys Default;

            /// <summary>متن نمایشی کلید برای گزینه‌های عمومی (مثل Esc یا Ctrl+Z).</summary>
            public string KeyText;

            /// <summary>کلید ثابتی که برنامه خودش به کار می‌برد؛ هیچ میانبر دیگری نباید آن را اشغال کند.</summary>
            public Keys Fixed;

            /// <summary>بخش میانبرهای فرم در پنجره تنظیمات؛ فقط آیتم‌های فرم.</summary>
            public string Section;

            /// <summary>نام فرم‌هایی که این میانبرها در آن‌ها دیده می‌شوند؛ فقط آیتم‌های فرم.</summary>
            public string[] Forms;
        }

        /// <summary>
        /// Partition of the catalogue. Keys are matched and clashes are checked only between items
        /// of the same scope, so one key can serve a main-window command and a touch command at
        /// once.
        /// </summary>
        public enum Scope
        {
            /// <summary>
            /// Created by the Main helpers. Every main item has Default None except MainFundStatus,
            /// which starts on Shift+F6.
            /// </summary>
            Main,
            /// <summary>
            /// Created by Touch; each touch item gets its own default function key, F2 to F8.
            /// </summary>
            Touch,
            /// <summary>
            /// Created by General. Default is always None, so these only show KeyText, and some
            /// also set Fixed to the key the program handles itself.
            /// </summary>
            General,
            /// <summary>
            /// Created by Form. These are the only items whose Section and Forms are set, so
            /// ForForm and the Form branch of Owner can read Forms without a null check.
            /// </summary>
            Form
        }

        // ---------------------------------------------------------------
        // شناسه‌ها
        // ---------------------------------------------------------------

        public const string MainSell = "main.sell";
        public const string MainBuy = "main.buy";
        public const string MainReturnSell = "main.returnSell";
        public const string MainReturnBuy = "main.returnBuy";
        public const string MainPreInvoice = "main.preInvoice";
        public const string MainReceipt = "main.receipt";
        public const string MainPay = "main.pay";
        public const string MainAccounting = "main.accounting";
        public const string MainEdit = "main.edit";
        public const string MainBank = "main.bank";
        public const string MainBankDeposit = "main.bankDeposit";
        public const string MainBankWithdraw = "main.bankWithdraw";
        public const string MainBankTransfer = "main.bankTransfer";
        public const string MainCheck = "main.check";
        public const string MainOther = "main.other";
        public const string MainReports = "main.reports";
        public const string MainBankReport = "main.bankReport";
        public const string MainBankCash = "main.bankCash";
        public const string MainFundStatus = "main.fundStatus";
        public const string MainDefinitions = "main.definitions";
        public const string MainPeople = "main.people";
        public const string MainProducts = "main.products";
        public const string MainTools = "main.tools";
        public const string MainSerial = "main.serial";
        public const string MainBackup = "main.backup";
        public const string MainTouch = "main.touch";

        /// <summary>
        /// Ids of the touch-sale items. As with the main ids, these strings are saved as registry
        /// value names, so changing one loses any override already saved under it.
        /// </summary>
        public const string TouchSave = "touch.save";
        public const string TouchTable = "touch.table";
        public const string TouchDiscount = "touch.discount";
        public const string TouchNewOrder = "touch.newOrder";
        public const string TouchInvoices = "touch.invoices";
        public const string TouchSalesReport = "touch.salesReport";
        public const string TouchBanks = "touch.banks";

        /// <summary>
        /// These strings are the same values, in the same order, as the Sections array. Each Form
        /// item stores one of them in Section.
        /// </summary>
        public const string SectionInvoice = "فاکتورها";
        public const string SectionDocuments = "دریافت، پرداخت و اسناد";
        public const string SectionCheck = "چک";
        public const string SectionDefinitions = "تعاریف";
        public const string SectionReports = "گزارش\u200Cها";
        public const string SectionSearch = "جستجو و انتخاب";
        public const string SectionSerial = "سریال و آرشیو";
        public const string SectionCustomForms = "فرم\u200Cساز";
        public const string SectionOther = "مودیان، تنظیمات و سایر";

        // بخش‌های فرم، به ترتیب نمایش در پنجره تنظیمات
        public static readonly string[] Sections =
        {
            "فاکتورها",
            "دریافت، پرداخت و اسناد",
            "چک",
            "تعاریف",
            "گزارش\u200Cها",
            "جستجو و انتخاب",
            "سریال و آرشیو",
            "فرم\u200Cساز",
            "مودیان، تنظیمات و سایر"
        };

        // فرم‌های تعریف که F2 در همه آن‌ها ذخیره است
        private static readonly string[] DefinitionForms =
        {
            "frmCustomer", "frmProduct", "frmBank", "frmCash", "frmCurrency", "frmFactories",
            "frmIdentity", "frmInstaller", "frmLocation", "frmProductGroup", "frmRepository", "frmSalesMan",
            "frmStore", "frmUnit", "frmUsers"
        };

        // گزارش‌هایی که با همان کد F5 به‌روز می‌شوند
        private static readonly string[] RefreshReports =
        {
            "frmAccountingBooks", "frmAuditLog", "frmBankCashSummary", "frmBankReport", "frmChangeBook",
            "frmCostOfGoodsReport", "frmDailyBooks", "frmExpenseList", "frmFinancialStatements", "frmFundStatus",
            "frmIncomeExpenseSummary", "frmInvoiceProfitLoss", "frmPriceList", "frmTotalProduct", "frmCheckReportFilter",
            "frmStatsDashboard"
        };

        // گزارش‌هایی که F8/F9 چاپ یا پیش‌نمایش دارند
        private static readonly string[] PrintReports =
        {
            "frmAccountingBooks", "frmBankReport", "frmDailyBooks", "frmExpenseList", "frmIncomeExpenseSummary",
            "frmInvoiceProfitLoss", "frmPriceList", "frmReportList"
        };

        // ترتیب همان ترتیب نمایش در فهرست
        private static readonly List<Item> items = new List<Item>
        {
            Main(MainSell, "ثبت اسناد", "صدور فاکتور فروش"),
            Main(MainBuy, "ثبت اسناد", "صدور فاکتور خرید"),
            Main(MainReturnSell, "ثبت اسناد", "برگشت از فروش"),
            Main(MainReturnBuy, "ثبت اسناد", "برگشت از خرید"),
            Main(MainPreInvoice, "ثبت اسناد", "پیش\u200Cفاکتور"),
            Main(MainReceipt, "ثبت اسناد", "سند دریافت"),
            Main(MainPay, "ثبت اسناد", "سند پرداخت"),
            Main(MainAccounting, "ثبت اسناد", "سند حسابداری"),
            Main(MainEdit, "ثبت اسناد", "اصلاحات (اصلاح و مشاهده سند)"),
            Main(MainBank, "بانک و چک", "منوی عملیات بانکی"),
            Main(MainBankDeposit, "بانک و چک", "واریز وجه به حساب"),
            Main(MainBankWithdraw, "بانک و چک", "برداشت وجه از حساب"),
            Main(MainBankTransfer, "بانک و چک", "انتقال وجه بین بانک\u200Cها"),
            Main(MainCheck, "بانک و چک", "منوی امور چک"),
            Main(MainOther, "بانک و چک", "منوی دیگر ثبت\u200Cها"),
            Main(MainReports, "گزارش و تعاریف", "گزارشات"),
            Main(MainBankReport, "گزارش و تعاریف", "گزارش حساب بانکی"),
            Main(MainBankCash, "گزارش و تعاریف", "واریز و برداشت بانک و صندوق"),
            Main(MainFundStatus, "گزارش و تعاریف", "خلاصه وضعیت بانک، صندوق و اسناد", Keys.F6 | Keys.Shift),
            Main(MainPeople, "گزارش و تعاریف", "معرفی حساب\u200Cها و اشخاص"),
            Main(MainProducts, "گزارش و تعاریف", "معرفی کالا"),
            Main(MainDefinitions, "گزارش و تعاریف", "دیگر تعاریف"),
            Main(MainTools, "گزارش و تعاریف", "امکانات"),
            Main(MainSerial, "گزارش و تعاریف", "مدیریت سریال"),
            Main(MainBackup, "گزارش و تعاریف", "تهیه کپی پشتیبان"),
            Main(MainTouch, "گزارش و تعاریف", "فروش لمسی"),

            Touch(TouchSave, "ثبت و سفارش", "ثبت و پرداخت سفارش", Keys.F2),
            Touch(TouchTable, "ثبت و سفارش", "انتخاب میز", Keys.F3),
            Touch(TouchDiscount, "ثبت و سفارش", "تخفیف کل فاکتور", Keys.F4),
            Touch(TouchNewOrder, "ثبت و سفارش", "سفارش جدید", Keys.F5),
            Touch(TouchInvoices, "گزارش", "لیست فاکتورها (اصلاح)", Keys.F6),
            Touch(TouchSalesReport, "گزارش", "گزارش فروش روزانه", Keys.F7),
            Touch(TouchBanks, "گزارش", "واریز و برداشت بانک و صندوق", Keys.F8),

            General("general.tabLeft", "همه فرم\u200Cها", "رفتن به تب سمت چپ (تب بعدی)", "\u202AAlt + ←\u202C"),
            General("general.tabRight", "همه فرم\u200Cها", "رفتن به تب سمت راست (تب قبلی)", "\u202AAlt + →\u202C"),
            General("general.cash", "همه فرم\u200Cها", "موجودی نقدی صندوق", "F6", Keys.F6),
            General("general.email", "همه فرم\u200Cها", "ارسال تصویر و جدول\u200Cهای همین پنجره به ایمیل من", "\u202ACtrl+Shift+E\u202C",
                Keys.Control | Keys.Shift | Keys.E),
            General("general.buttons", "همه فرم\u200Cها", "شخصی\u200Cسازی دکمه\u200Cها: مخفی کردن یا انتقال به صفحه اصلی (روشن/خاموش)", "\u202ACtrl+Shift+B\u202C",
                Keys.Control | Keys.Shift | Keys.B),
            General("general.lock", "همه فرم\u200Cها", "محدود کردن دکمه\u200Cها برای کاربران دیگر: فعال یا غیرفعال کردن هر دکمه (فقط کاربر اصلی، روشن/خاموش)", "\u202ACtrl+Shift+L\u202C",
                Keys.Control | Keys.Shift | Keys.L),
            General("general.ai", "همه فرم\u200Cها", "دستیار هوشمند (دستور صوتی یا متنی برای صدور فاکتور)", "\u202ACtrl+Shift+A\u202C",
                Keys.Control | Keys.Shift | Keys.A),

            General("general.designUndo", "سفارشی\u200Cسازی فرم\u200Cها (چیدمان با ماوس)", "برگشت به مرحله قبل", "\u202ACtrl+Z\u202C", Keys.Control | Keys.Z),
            General("general.designRedo", "سفارشی\u200Cسازی فرم\u200Cها (چیدمان با ماوس)", "رفتن به مرحله بعد (بعد از برگشت)", "\u202ACtrl+R\u202C", Keys.Control | Keys.R),

            General("general.000", "کادرهای عددی", "اضافه کردن سه صفر", "+"),
            General("general.00", "کادرهای عددی", "اضافه کردن دو صفر", "."),
            General("general.decimal", "کادرهای عددی", "ممیز اعشار", "/"),

            // ---------------- فاکتورها ----------------
            Form("invoice.save", SectionInvoice, "فاکتور", "ذخیره فاکتور", Keys.F2, "frmInvoice"),
            Form("invoice.savePrint", SectionInvoice, "فاکتور", "ذخیره و چاپ فاکتور", Keys.F4, "frmInvoice"),
            Form("invoice.saveReceipt", SectionInvoice, "فاکتور", "ذخیره دریافت/پرداخت و چاپ فاکتور", Keys.F5, "frmInvoice"),
            Form("invoice.saveSerial", SectionInvoice, "فاکتور", "ذخیره و چاپ سریال", Keys.F6, "frmInvoice"),
            Form("invoice.search", SectionInvoice, "فاکتور", "جستجوی کالا و طرف حساب", Keys.F3, "frmInvoice"),
            Form("invoice.costSource", SectionInvoice, "فاکتور", "انتخاب منبع هزینه ردیف", Keys.F7, "frmInvoice"),
            Form("invoice.more", SectionInvoice, "فاکتور", "باز و بسته کردن «بیشتر» (طرح فشرده)", Keys.F8, "frmInvoice"),
            Form("invoice.messenger", SectionInvoice, "فاکتور", "ارسال در پیام\u200Cرسان", Keys.F11, "frmInvoice"),
            General("invoice.actions", "فاکتور", "منوی ذخیره، چاپ، ارسال، منصرف و خروج (به جای نوار دکمه\u200Cهای پایین)", "Esc"),
            Form("payReceipt.save", SectionDocuments, "سند دریافت و پرداخت", "ذخیره", Keys.F2, "frmPayReceipt"),
            Form("payReceipt.savePrint", SectionDocuments, "سند دریافت و پرداخت", "ذخیره و چاپ", Keys.F4, "frmPayReceipt"),
            Form("payReceipt.search", SectionDocuments, "سند دریافت و پرداخت", "جستجوی طرف حساب، بانک و صندوق", Keys.F3, "frmPayReceipt"),

            Form("accounting.save", SectionDocuments, "سند حسابداری", "ذخیره", Keys.F2, "frmAccounting"),
            Form("accounting.savePrint", SectionDocuments, "سند حسابداری", "ذخیره و چاپ", Keys.F4, "frmAccounting"),

            Form("bankTransaction.save", SectionDocuments, "واریز، برداشت و انتقال بانکی", "ذخیره", Keys.F2, "frmBankTransaction"),
            Form("bankTransaction.fee", SectionDocuments, "واریز، برداشت و انتقال بانکی", "انتخاب حساب کارمزد (انتقال)", Keys.F3,
                "frmBankTransaction"),
            Form("bankSlip.confirm", SectionDocuments, "خواندن فیش بانکی", "تایید و انتقال به سند", Keys.F2, "frmBankSlipImport"),
            Form("bankSlip.open", SectionDocuments, "خواندن فیش بانکی", "انتخاب تصویر دیگر", Keys.F3, "frmBankSlipImport"),
            Form("bankSlip.person", SectionDocuments, "خواندن فیش بانکی", "انتخاب شخصِ واریز", Keys.F4, "frmBankSlipImport"),
            Form("bankSlipInbox.register", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "ثبت سند دریافت از فیش", Keys.F2, "frmBankSlipInbox"),
            Form("bankSlipInbox.person", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "انتخاب شخص فیش", Keys.F3, "frmBankSlipInbox"),
            Form("bankSlipInbox.ignore", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "نادیده گرفتن فیش", Keys.F4, "frmBankSlipInbox"),
            Form("bankSlipInbox.refresh", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "تازه\u200Cسازی فهرست", Keys.F5, "frmBankSlipInbox"),
            Form("bankSlipInbox.closed", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "نمایش فیش\u200Cهای بسته\u200Cشده", Keys.F6,
                "frmBankSlipInbox"),
            Form("bankSlipInbox.settings", SectionDocuments, "فیش\u200Cهای دریافتی از پیام\u200Cرسان", "تنظیمات دریافت فیش", Keys.F8,
                "frmBankSlipInbox"),

            Form("installmentPlan.save", SectionInvoice, "تبدیل فاکتور به اقساط", "ثبت اقساط", Keys.F2, "frmInstallmentPlan"),
            Form("installmentPlan.invoice", SectionInvoice, "تبدیل فاکتور به اقساط", "انتخاب فاکتور فروش", Keys.F3,
                "frmInstallmentPlan"),
            Form("installmentPlan.print", SectionInvoice, "تبدیل فاکتور به اقساط", "پیش\u200Cنمایش جدول اقساط", Keys.F4, "frmInstallmentPlan"),
            Form("installmentReceive.save", SectionInvoice, "دریافت قسط", "ادامه و ثبت سند دریافت", Keys.F2, "frmInstallmentReceive"),
            Form("installments.receive", SectionInvoice, "مدیریت اقساط", "دریافت قسط پرونده انتخاب\u200Cشده", Keys.F2, "frmInstallments"),
            Form("installments.print", SectionInvoice, "مدیریت اقساط", "چاپ جدول اقساط", Keys.F4, "frmInstallments"),
            Form("installments.refresh", SectionInvoice, "مدیریت اقساط", "بروزرسانی", Keys.F5, "frmInstallments"),
            Form("installments.new", SectionInvoice, "مدیریت اقساط", "تبدیل فاکتور به اقساط", Keys.Control | Keys.N, "frmInstallments"),
            Form("installmentSettings.save", SectionInvoice, "تنظیمات فروش اقساطی", "ذخیره", Keys.F2, "frmInstallmentSettings"),

            Form("appt.save", SectionInvoice, "ثبت و جابه\u200Cجایی نوبت", "ثبت نوبت", Keys.F2, "frmApptBooking"),
            Form("appt.person", SectionInvoice, "ثبت و جابه\u200Cجایی نوبت", "انتخاب شخص از فهرست", Keys.F3, "frmApptBooking"),
            Form("appt.wait", SectionInvoice, "ثبت و جابه\u200Cجایی نوبت", "ثبت در لیست انتظار", Keys.F6, "frmApptBooking"),
            Form("appts.new", SectionInvoice, "مدیریت نوبت\u200Cدهی", "نوبت تازه", Keys.Control | Keys.N, "frmAppointments"),
            Form("appts.refresh", SectionInvoice, "مدیریت نوبت\u200Cدهی", "بروزرسانی", Keys.F5, "frmAppointments"),
            Form("appts.details", SectionInvoice, "مدیریت نوبت\u200Cدهی", "جزئیات نوبت", Keys.F3, "frmAppointments"),
            Form("appts.receipt", SectionInvoice, "مدیریت نوبت\u200Cدهی", "چاپ رسید", Keys.F4, "frmAppointments"),
            Form("appts.move", SectionInvoice, "مدیریت نوبت\u200Cدهی", "جابه\u200Cجایی نوبت", Keys.F7, "frmAppointments"),
            Form("appts.invoice", SectionInvoice, "مدیریت نوبت\u200Cدهی", "صدور فاکتور از روی نوبت", Keys.F9, "frmAppointments"),
            Form("appts.cancel", SectionInvoice, "مدیریت نوبت\u200Cدهی", "لغو نوبت", Keys.Delete, "frmAppointments"),
            Form("apptSettings.save", SectionInvoice, "تنظیمات نوبت\u200Cدهی", "ذخیره تنظیمات", Keys.F2, "frmApptSettings"),

            Form("payroll.save", SectionDocuments, "ثبت سند حقوق کارمندان", "ثبت سند حقوق / ثبت اصلاحیه", Keys.F2, "frmPayroll"),
            Form("payroll.slips", SectionDocuments, "ثبت سند حقوق کارمندان", "فیش حقوق", Keys.F4, "frmPayroll"),
            Form("payroll.list", SectionDocuments, "ثبت سند حقوق کارمندان", "چاپ لیست حقوق", Keys.F5, "frmPayroll"),
            Form("payroll.attendance", SectionDocuments, "ثبت سند حقوق کارمندان", "تردد کارمندان", Keys.F7, "frmPayroll"),
            Form("payroll.settings", SectionDocuments, "ثبت سند حقوق کارمندان", "تنظیمات حقوق", Keys.F8, "frmPayroll"),
            Form("attendance.save", SectionDocuments, "تردد کارمندان", "ذخیره", Keys.F2, "frmAttendance"),
            Form("attendance.fill", SectionDocuments, "تردد کارمندان", "پر کردن روزهای کاری", Keys.F6, "frmAttendance"),
            Form("attendance.import", SectionDocuments, "تردد کارمندان", "ورود از فایل دستگاه", Keys.F7, "frmAttendance"),
            Form("payrollSettings.save", SectionDocuments, "تنظیمات حقوق و دستمزد", "ذخیره", Keys.F2, "frmPayrollSettings"),

            // ---------------- چک ----------------
            Form("check.save", SectionCheck, "ثبت چک", "ذخیره", Keys.F2, "frmCheck"),
            Form("checkBounce.save", SectionCheck, "ثبت چک برگشتی", "ذخیره", Keys.F2, "frmSabteCheckeBargashti"),
            Form("checkDeposit.save", SectionCheck, "عملیات چک (واگذاری، وصول، برگشت)", "ذخیره", Keys.F2, "frmCheckDeposit"),
            Form("checkDeposit.person", SectionCheck, "عملیات چک (واگذاری، وصول، برگشت)", "انتخاب شخص", Keys.F3, "frmCheckDeposit"),
            Form("checkDeposit.reload", SectionCheck, "عملیات چک (واگذاری، وصول، برگشت)", "بارگذاری دوباره چک\u200Cها", Keys.F5, "frmCheckDeposit"),
            Form("checkEdit.save", SectionCheck, "اصلاح چک", "ذخیره", Keys.F2, "frmCheckEdit"),
            Form("checkList.ok", SectionCheck, "اسناد دریافتی", "تایید", Keys.F2, "frmListeAsnad"),

            Form("sayad.save", SectionCheck, "چک صیادی", "ذخیره", Keys.F2, "frmSayadCheck"),
            Form("sayad.customer", SectionCheck, "چک صیادی", "انتخاب طرف حساب", Keys.F3, "frmSayadCheck"),
            Form("sayad.tracking", SectionCheck, "چک صیادی", "پیگیری چک\u200Cها", Keys.F6, "frmSayadCheck"),
            Form("checkTracking.register", SectionCheck, "پیگیری چک", "ثبت در سامانه صیاد", Keys.F3, "frmCheckTracking"),
            Form("checkTracking.print", SectionCheck, "پیگیری چک", "چاپ چک", Keys.F7, "frmCheckTracking"),
            Form("sayadPrint.print", SectionCheck, "چاپ چک صیادی", "چاپ چک", Keys.F2, "frmSayadPrint"),
            Form("sayadPrint.preview", SectionCheck, "چاپ چک صیادی", "پیش\u200Cنمایش", Keys.F5, "frmSayadPrint"),
            Form("sayadPrint.settings", SectionCheck, "چاپ چک صیادی", "تنظیمات چاپ", Keys.F4, "frmSayadPrint"),

            Form("sayadPrintSettings.save", SectionCheck, "تنظیمات چاپ چک", "ذخیره", Keys.F2, "frmSayadPrintSettings"),
            Form("sayadPrintSettings.test", SectionCheck, "تنظیمات چاپ چک", "چاپ آزمایشی روی کاغذ سفید", Keys.F5, "frmSayadPrintSettings"),
            Form("sayadPrintSettings.preview", SectionCheck, "تنظیمات چاپ چک", "پیش\u200Cنمایش آزمایشی", Keys.F6, "frmSayadPrintSettings"),

            // ---------------- تعاریف ----------------
            Form("definitions.save", SectionDefinitions, "همه تعریف\u200Cها (اشخاص، کالا، بانک، صندوق، انبار و ...)", "ذخیره", Keys.F2,
                DefinitionForms),
            Form("definitions.search", SectionDefinitions, "اشخاص و کالا", "جستجو", Keys.F3, "frmCustomer", "frmProduct"),
            Form("crm.save", SectionDefinitions, "ارتباط با مشتری (CRM)", "ذخیره", Keys.F2, "frmCrmContact", "frmCrmNetworks"),
            Form("crm.customer", SectionDefinitions, "ارتباط با مشتری (CRM)", "انتخاب مشتری", Keys.F3, "frmCrmContact"),

            // ---------------- گزارش‌ها ----------------
            Form("reports.refresh", SectionReports, "همه گزارش\u200Cها", "نمایش و به\u200Cروزرسانی گزارش", Keys.F5, RefreshReports),
            Form("reports.print", SectionReports, "همه گزارش\u200Cها", "چاپ", Keys.F9, PrintReports.Concat(new[] { "frmReportPayReceipt" }).ToArray()),
            Form("reports.preview", SectionReports, "همه گزارش\u200Cها", "پیش\u200Cنمایش چاپ", Keys.F8, PrintReports),
            Form("customerReport.print", SectionReports, "صورتحساب اشخاص", "چاپ صورتحساب", Keys.F9, "frmCustomerReport"),
            Form("customerReport.printCustom", SectionReports, "صورتحساب اشخاص", "چاپ با طرح دلخواه", Keys.F8, "frmCustomerReport"),
            Form("customerReport.send", SectionReports, "صورتحساب اشخاص", "ارسال صورتحساب در پیام\u200Cرسان", Keys.F11, "frmCustomerReport"),
            Form("auditLog.settings", SectionReports, "لاگ سیستم", "تنظیمات لاگ", Keys.F9, "frmAuditLog"),
            Form("invoicePrint.ok", SectionReports, "چاپ فاکتور", "تایید", Keys.F2, "frmPrintInvoiceLayout", "frmPrintInvoiceList"),

            // ---------------- جستجو و انتخاب ----------------
            Form("search.ok", SectionSearch, "پنجره\u200Cهای جستجو (کالا، اشخاص، گروه، انبار و ...)", "انتخاب ردیف", Keys.F2, "frmSearchCustomer",
                "frmSearchProduct", "frmSearchProductGroup", "frmSearchRepository", "frmSearchSalesMan"),

            // ---------------- سریال و آرشیو ----------------
            Form("serial.save", SectionSerial, "سریال و آرشیو", "ذخیره / تایید", Keys.F2, "frmSerial", "frmAnbarGardani",
                "frmEntryAndExitSerial", "frmConvertToFile", "frmSendMessageToFactory", "frmSendSerial", "frmArchive", "frmArchiveDetails",
                "frmArchiveBatch"),
            Form("serial.search", SectionSerial, "ثبت سریال", "جستجوی سریال", Keys.F3, "frmSerial"),
            Form("serial.file", SectionSerial, "ثبت سریال", "انتقال سریال از فایل", Keys.F5, "frmSerial"),
            Form("serial.range", SectionSerial, "ثبت سریال", "افزودن سریال از بازه", Keys.F6, "frmSerial"),
            Form("archive.search", SectionSerial, "عنوان\u200Cها و بایگانی مدارک", "جستجو", Keys.F3, "frmArchive", "frmArchiveList"),
            Form("archive.list", SectionSerial, "بایگانی مدرک", "فهرست مدارک (انتخاب مدرک برای اصلاح)", Keys.F3, "frmArchiveDetails"),
            Form("archive.addFile", SectionSerial, "بایگانی مدرک", "افزودن فایل", Keys.Insert, "frmArchiveDetails"),
            Form("archive.batch.addFile", SectionSerial, "افزودن گروهی مدرک", "افزودن فایل\u200Cها", Keys.Insert, "frmArchiveBatch"),
            Form("archive.batch.person", SectionSerial, "افزودن گروهی مدرک", "انتخاب شخص برای ردیف", Keys.F4, "frmArchiveBatch"),
            Form("archive.new", SectionSerial, "بایگانی مدارک", "مدرک تازه", Keys.Insert, "frmArchiveList"),
            Form("archive.refresh", SectionSerial, "بایگانی مدارک", "بارگذاری دوباره", Keys.F5, "frmArchiveList"),

            Form("training.save", SectionDocuments, "دوره آموزشی", "ذخیره", Keys.F2, "frmTrainingCourse"),
            Form("training.savePrint", SectionDocuments, "دوره آموزشی", "ذخیره و چاپ", Keys.F3, "frmTrainingCourse"),
            Form("training.print", SectionDocuments, "دوره آموزشی", "چاپ (گواهی، قالب نامه، حضور و غیاب، برگه امضا؛ با پیش\u200Cنمایش)",
                Keys.F4, "frmTrainingCourse"),
            Form("training.list", SectionDocuments, "دوره آموزشی", "فهرست آموزش\u200Cها", Keys.F8, "frmTrainingCourse"),
            Form("training.persons", SectionDocuments, "دوره آموزشی", "افزودن شرکت\u200Cکننده از اشخاص", Keys.Insert, "frmTrainingCourse"),
            Form("training.page1", SectionDocuments, "دوره آموزشی", "بخش شرکت\u200Cکنندگان", Keys.Control | Keys.D1, "frmTrainingCourse"),
            Form("training.page2", SectionDocuments, "دوره آموزشی", "بخش جلسه\u200Cها و حضور و غیاب", Keys.Control | Keys.D2, "frmTrainingCourse"),
            Form("training.page3", SectionDocuments, "دوره آموزشی", "بخش مراحل آموزش", Keys.Control | Keys.D3, "frmTrainingCourse"),
            Form("trainingList.refresh", SectionDocuments, "فهرست آموزش\u200Cها", "نمایش", Keys.F5, "frmTrainingList"),
            Form("trainingList.print", SectionDocuments, "فهرست آموزش\u200Cها", "چاپ", Keys.F4, "frmTrainingList"),
            Form("trainingList.new", SectionDocuments, "فهرست آموزش\u200Cها", "دوره تازه", Keys.Insert, "frmTrainingList"),
            Form("trainingPrints.preview", SectionDocuments, "طراحی چاپ\u200Cهای آموزش", "پیش\u200Cنمایش", Keys.F6, "frmTrainingPrints"),
            Form("trainingPlan.ok", SectionDocuments, "ساخت خودکار جلسه\u200Cها", "ساخت جلسه\u200Cها", Keys.F2, "frmTrainingSessionPlan"),

            Form("letters.issue", SectionDocuments, "صدور نامه و حکم ماموریت", "صدور", Keys.F2, "frmLetterIssue"),
            Form("letters.issuePrint", SectionDocuments, "صدور نامه و حکم ماموریت", "صدور و چاپ", Keys.F4, "frmLetterIssue"),
            Form("letters.previewAll", SectionDocuments, "صدور نامه و حکم ماموریت", "پیش\u200Cنمایش همه نامه\u200Cها", Keys.F6, "frmLetterIssue"),
            Form("letters.persons", SectionDocuments, "صدور نامه و حکم ماموریت", "افزودن گیرنده از اشخاص", Keys.Insert, "frmLetterIssue"),
            Form("letters.book", SectionDocuments, "صدور نامه و حکم ماموریت", "دفتر نامه\u200Cها", Keys.F8, "frmLetterIssue"),
            Form("letterList.refresh", SectionDocuments, "دفتر نامه\u200Cها و احکام", "نمایش", Keys.F5, "frmLetterList"),
            Form("letterList.preview", SectionDocuments, "دفتر نامه\u200Cها و احکام", "پیش\u200Cنمایش نامه\u200Cهای انتخاب\u200Cشده", Keys.F6, "frmLetterList"),
            Form("letterList.print", SectionDocuments, "دفتر نامه\u200Cها و احکام", "چاپ نامه\u200Cهای انتخاب\u200Cشده", Keys.F4, "frmLetterList"),
            Form("letterList.report", SectionDocuments, "دفتر نامه\u200Cها و احکام", "چاپ گزارش", Keys.F9, "frmLetterList"),
            Form("letterPersons.print", SectionDocuments, "فهرست اشخاص با کد ملی", "چاپ فهرست", Keys.F4, "frmLetterPersonList"),
            Form("letterPersons.preview", SectionDocuments, "فهرست اشخاص با کد ملی", "پیش\u200Cنمایش فهرست", Keys.F6, "frmLetterPersonList"),
            Form("letterPersons.add", SectionDocuments, "فهرست اشخاص با کد ملی", "افزودن از اشخاص", Keys.Insert, "frmLetterPersonList"),
            Form("letterPrintAsk.ok", SectionDocuments, "مقدارهای هنگام چاپ نامه", "چاپ با این مقدارها", Keys.F2, "frmLetterPrintAsk"),
            Form("letterTemplates.save", SectionDocuments, "قالب نامه\u200Cها، کاغذ و سرفصل\u200Cها", "ذخیره", Keys.F2,
                "frmLetterTemplates", "frmLetterPapers", "frmLetterTitles"),
            Form("letterTemplates.preview", SectionDocuments, "قالب نامه\u200Cها و قالب کاغذ", "پیش\u200Cنمایش / چاپ آزمایشی",
                Keys.F6, "frmLetterTemplates", "frmLetterPapers"),

            Form("customEntry.save", SectionCustomForms, "ثبت رکورد فرم سفارشی", "ذخیره", Keys.F2, "frmCustomFormEntry"),
            Form("customEntry.saveNew", SectionCustomForms, "ثبت رکورد فرم سفارشی", "ذخیره و رکورد جدید", Keys.F2 | Keys.Shift, "frmCustomFormEntry"),
            Form("customEntry.print", SectionCustomForms, "ثبت رکورد فرم سفارشی", "چاپ", Keys.F4, "frmCustomFormEntry"),
            Form("customEntry.posts", SectionCustomForms, "ثبت رکورد فرم سفارشی", "اسناد ثبت\u200Cشده", Keys.F7, "frmCustomFormEntry"),
            Form("customRecords.refresh", SectionCustomForms, "رکوردهای فرم سفارشی", "به\u200Cروزرسانی", Keys.F5, "frmCustomFormRecords"),
            Form("customRecords.edit", SectionCustomForms, "رکوردهای فرم سفارشی", "اصلاح رکورد", Keys.F3, "frmCustomFormRecords"),
            Form("customRecords.print", SectionCustomForms, "رکوردهای فرم سفارشی", "چاپ", Keys.F4, "frmCustomFormRecords"),
            Form("customRecords.link", SectionCustomForms, "رکوردهای فرم سفارشی", "فاکتور / سند مرتبط", Keys.F6, "frmCustomFormRecords"),
            Form("customForms.records", SectionCustomForms, "فهرست فرم\u200Cهای سفارشی", "رکوردها", Keys.F3, "frmCustomForms"),
            Form("customForms.add", SectionCustomForms, "فهرست فرم\u200Cهای سفارشی", "رکورد جدید", Keys.F6, "frmCustomForms"),
            Form("designer.save", SectionCustomForms, "طراحی فرم", "ذخیره طرح", Keys.F2, "frmCustomFormDesigner"),
            Form("designer.try", SectionCustomForms, "طراحی فرم", "آزمایش فرم", Keys.F5, "frmCustomFormDesigner"),
            Form("customForms.ok", SectionCustomForms, "فیلتر و ستون\u200Cها", "تایید", Keys.F2, "frmCustomFormFilter", "frmCustomGridColumns"),

            // ---------------- مودیان، تنظیمات و سایر ----------------
            Form("moadian.refresh", SectionOther, "سامانه مودیان", "به\u200Cروزرسانی فهرست", Keys.F5, "frmMoadian"),
            Form("moadian.send", SectionOther, "سامانه مودیان", "ارسال انتخاب\u200Cشده\u200Cها", Keys.F3, "frmMoadian"),
            Form("moadian.inquire", SectionOther, "سامانه مودیان", "استعلام همه", Keys.F6, "frmMoadian"),
            Form("moadian.carpoosheh", SectionOther, "سامانه مودیان", "وضعیت در کارپوشه", Keys.F7, "frmMoadian"),
            Form("moadian.details", SectionOther, "سامانه مودیان", "جزئیات", Keys.F4, "frmMoadian"),
            Form("moadianPayment.save", SectionOther, "ثبت پرداخت مودیان", "ثبت پرداخت", Keys.F2, "frmMoadianPayment"),
            Form("moadian.settings", SectionOther, "سامانه مودیان", "تنظیمات", Keys.F2, "frmMoadian"),
            Form("moadianDetails.preview", SectionOther, "جزئیات صورتحساب مودیان", "پیش\u200Cنمایش", Keys.F4, "frmMoadianDetails"),
            Form("moadianSettings.save", SectionOther, "تنظیمات مودیان", "ذخیره", Keys.F2, "frmMoadianSettings"),
            Form("moadianSettings.test", SectionOther, "تنظیمات مودیان", "آزمایش اتصال", Keys.F5, "frmMoadianSettings"),

            Form("settings.save", SectionOther, "تنظیمات برنامه و لاگ", "ذخیره تنظیمات", Keys.F2, "frmSettings", "frmLogSettings"),
            Form("wheel.presentation", SectionOther, "گردونه شانس", "نمایش تمام\u200Cصفحه", Keys.F11, "frmWheel")
        };

        /// <summary>
        /// Counter that starts at 0 and goes up by one on every Save. A reader that kept an older
        /// value can tell the overrides have changed since then.
        /// </summary>
        public static int Version { get; private set; }

        /// <summary>
        /// Returns a new list of the items in one scope, in declaration order, so callers can
        /// change the list without touching the catalogue.
        /// </summary>
        public static IList<Item> Items(Scope scope)
        {
            // Where runs over the whole static list on every call; nothing is cached for scopes.
            return items.Where(i => i.Scope == scope).ToList();
        }

        /// <summary>
        /// Returns a copy of the entire catalogue, every scope included, in declaration order.
        /// </summary>
        public static IList<Item> All()
        {
            return items.ToList();
        }

        // میانبرهای هر نوع فرم یک بار پیدا و نگه داشته می‌شوند.
        private static readonly object sync = new object();
        /// <summary>
        /// Per-form-type cache for ForForm. It holds Item references only, not keys, so a later Set
        /// needs no invalidation: Get still reads the current key for each cached item.
        /// </summary>
        private static readonly Dictionary<Type, List<Item>> formItems = new Dictionary<Type, List<Item>>();

        /// <summary>
        /// میانبرهای مخصوص یک فرم؛ نام نوع فرم و نوع‌های پایه‌اش (تا خود Form) بررسی می‌شوند تا
        /// فرم‌های مشتق‌شده هم میانبرهای فرم پایه را داشته باشند.
        /// </summary>
        public static List<Item> ForForm(Type type)
        {
            // Guards formItems. The same sync object also serialises Get, Set and Reset, so a
            // ForForm call can wait on a registry write.
            lock (sync)
            {
                List<Item> cached;
                // A hit returns the cached list instance itself, so every caller for that type
                // shares one List object.
                if (formItems.TryGetValue(type, out cached)) return cached;

                // Collects the simple names of the type and each base class, stopping before
                // System.Windows.Forms.Form, or after object if the chain never reaches Form.
                var names = new HashSet<string>();
                // Example: a form class derived from frmInvoice yields {its own name,
                // "frmInvoice"}, so it also picks up every invoice.* entry.
                for (Type t = type; t != null && t != typeof(Form); t = t.BaseType)
                    names.Add(t.Name);

                // An item applies when any of the form names it lists is in the set. Matching is
                // by simple type name, so namespaces play no part.
                cached = items.Where(i => i.Scope == Scope.Form && i.Forms.Any(names.Contains)).ToList();
                // The result is stored even when it is empty, so a type with no entries is not
                // scanned again.
                formItems[type] = cached;
                return cached;
            }
        }

        /// <summary>کلیدهای ثابت برنامه؛ کلید دیگری نمی‌تواند میانبر اینها باشد.</summary>
        public static Item FixedOwner(Keys keys)
        {
            // Keys.None is answered with null first. Every General item without a fixed key has
            // Fixed == None and would otherwise be returned. Otherwise the first General item
            // whose Fixed equals the keys exactly, modifiers included, is returned.
            return keys == Keys.None
                ? null
                : items.FirstOrDefault(i => i.Scope == Scope.General && i.Fixed == keys);
        }

        public static Keys Get(Item item)
        {
            // Taken so that the lazy first Load and the dictionary read cannot interleave with a
            // Set or Reset on another thread.
            lock (sync)
            {
                var map = Load();
                Keys keys;
                // Effective key: the saved override if there is one, else the default. Example:
                // with "invoice.save"→F10 in the map the result is F10; with no entry it is F2.
                return map.TryGetValue(item.Id, out keys) ? keys : item.Default;
            }
        }

        /// <summary>شناسه میانبر مربوط به کلیدهای داده‌شده در دامنه مشخص؛ در غیر این صورت خالی.</summary>
        public static string Find(Scope scope, Keys keyData)
        {
            // Without this check, Keys.None would match the first item in the scope that has no
            // key, such as every General item and most Main ones.
            if (keyData == Keys.None) return null;
            // Scans in declaration order and returns the first match, so if two items in a scope
            // share a key, the one listed earlier wins. Each Get takes the lock on its own, so the
            // scan as a whole is not under one lock.
            foreach (var item in items)
                if (item.Scope == scope && Get(item) == keyData)
                    return item.Id;
            return null;
        }

        public static Item Owner(Item item, Keys keys)
        {
            // Unassigned items all share Keys.None, so without this check any of them would be
            // reported as already holding "no key".
            if (keys == Keys.None) return null;
            // میانبرهای فرم فقط در فرم‌های مشترک با خود با هم برخورد دارند؛
            // هر فرم می‌تواند هر کلیدی را دوباره برای کار دیگری به کار ببرد
            // (مثل F3 که در هر فرمی یک جستجو است).
            return items.FirstOrDefault(i => i.Scope == item.Scope && i.Id != item.Id && Get(i) == keys
                && (item.Scope != Scope.Form || i.Forms.Intersect(item.Forms).Any()));
        }

        /// <summary>
        /// Saves a new key for an item. Choosing the item's default removes the override instead of
        /// storing it. Example: invoice.save (default F2) set to F10 stores F10, and set back to F2
        /// drops the entry, so the registry keeps only real changes. Keys.None is stored as 0
        /// unless the default is None.
        /// </summary>
        public static void Set(Item item, Keys keys)
        {
            lock (sync)
            {
                // Load returns the cached dictionary itself, so the change below edits the live
                // cache, and Save then persists that same instance.
                var map = Load();
                if (keys == item.Default)
                    map.Remove(item.Id);
                else
                    map[item.Id] = keys;
                // Every Set rewrites the whole registry key and raises Version, even when nothing
                // has changed.
                Save(map);
            }
        }

        /// <summary>
        /// Removes the overrides of the given items, so Get falls back to their defaults. Items
        /// without an override are unaffected, and an empty sequence still triggers a Save.
        /// </summary>
        public static void Reset(IEnumerable<Item> list)
        {
            lock (sync)
            {
                // The whole load, remove and save sequence runs under sync, so another thread's
                // Set cannot slip between the removal and the write.
                var map = Load();
                foreach (var item in list)
                    map.Remove(item.Id);
                Save(map);
            }
        }

        // -------------------------------------------------
        // اعتبار کلید و نمایش آن
        // -------------------------------------------------

        // کلیدهای مصرف‌شده و نباید میانبر قرار گیرند
        private static readonly Keys[] Reserved =
        {
            Keys.Control | Keys.C,
            Keys.Control | Keys.V,
            Keys.Control | Keys.X,
            Keys.Control | Keys.Z,
            Keys.Control | Keys.Y,
            Keys.Control | Keys.A,
            Keys.Alt | Keys.F4
        };

        /// <summary>
        /// کلید انتخاب‌شده برای میانبر خوب است؟ حرف و رقم بدون Ctrl/Alt و کلیدهایی
        /// مثل Enter و Tab و Esc پذیرفته نمی‌شوند.
        /// </summary>
        public static bool IsValid(Keys keyData, out string reason)
        {
            // reason stays null on success; every rejecting branch fills it with the message to
            // show.
            reason = null;
            // KeyCode strips the Control/Alt/Shift bits, leaving only the main key, so the range
            // tests below ignore modifiers.
            var code = keyData & Keys.KeyCode;
            // Only Ctrl and Alt are tracked; Shift changes nothing in the decision. Shift+F5
            // passes as a function key, and Shift+B is refused as a letter without Ctrl/Alt.
            bool ctrl = (keyData & Keys.Control) != 0;
            bool alt = (keyData & Keys.Alt) != 0;

            // A combination of modifiers alone arrives with KeyCode ControlKey, ShiftKey or Menu
            // (Menu is the Alt key), so any of these, or no code at all, means no main key was
            // pressed.
            if (code == Keys.None || code == Keys.ControlKey || code == Keys.ShiftKey || code == Keys.Menu)
            {
                reason = "فقط کلید Ctrl یا Alt یا Shift کافی نیست؛ یک کلید دیگر هم بزنید.";
                return false;
            }

            // This is an exact match on the whole value, modifiers included. Ctrl+C is refused
            // here, while Ctrl+Shift+C passes this test and is then accepted as a letter with
            // Ctrl.
            if (Reserved.Contains(keyData))
            {
                reason = "این کلید برای کپی، چسباندن، واگرد و بستن پنجره رزرو است.";
                return false;
            }

            // F1–F12, A–Z and D0–D9 are each contiguous runs in the Keys enum, so plain range
            // comparisons work. The keypad digits (NumPad0–9) are outside D0–D9 and count as
            // neither.
            bool functionKey = code >= Keys.F1 && code <= Keys.F12;
            bool letter = code >= Keys.A && code <= Keys.Z;
            bool digit = code >= Keys.D0 && code <= Keys.D9;

            // && binds tighter than ||, so a function key is accepted with any modifiers, and a
            // letter or digit only with Ctrl or Alt. Example: Ctrl+B is valid, B alone is not.
            if (functionKey || (letter || digit) && (ctrl || alt))
                return true;

            // Anything else reaches here, such as Enter, Tab, Esc, arrows or Insert. The message
            // depends on whether the key was a bare letter/digit or some other key.
            reason = (letter || digit)
                ? "برای حرف و رقم، Ctrl یا Alt را هم نگه دارید (مثلاً Ctrl+B)."
                : "کلید میانبر باید F1 تا F12 باشد یا Ctrl/Alt همراه با یک حرف یا رقم.";
            return false;
        }

        public static string Describe(Keys keyData)
        {
            // Unassigned keys are shown as a fixed "not defined" label instead of an empty string.
            if (keyData == Keys.None) return "تعریف نشده";

            // Modifiers always come out in the order Ctrl, Alt, Shift, whatever order they were
            // pressed in.
            var parts = new List<string>();
            if ((keyData & Keys.Control) != 0) parts.Add("Ctrl");
            if ((keyData & Keys.Alt) != 0) parts.Add("Alt");
            if ((keyData & Keys.Shift) != 0) parts.Add("Shift");

            var code = keyData & Keys.KeyCode;
            // Keys.D0–D9 would print as "D0"…"D9", so they are mapped to the digit character by
            // offset from D0 (D7 → '7'). Every other key uses its enum name, such as "F6",
            // "Delete" or "B".
            string key = code >= Keys.D0 && code <= Keys.D9 ? ((char)('0' + (code - Keys.D0))).ToString() : code.ToString();
            parts.Add(key);
            // Example: Keys.Control | Keys.Shift | Keys.D1 gives "Ctrl + Shift + 1", and Keys.F6 |
            // Keys.Shift gives "Shift + F6".
            return string.Join(" + ", parts);
        }

        /// <summary>نمایش کوتاه برای برچسب قلم‌ها: Ctrl+S و مانند آن.</summary>
        public static string DescribeShort(Keys keyData)
        {
            // Unlike Describe, None gives an empty string here, and the separators lose their
            // spaces: Ctrl+Shift+E comes out as "Ctrl+Shift+E".
            return keyData == Keys.None ? "" : Describe(keyData).Replace(" + ", "+");
        }

        // -------------------------------------------------
        // ذخیره
        // -------------------------------------------------

        private static Dictionary<string, Keys> Load()
        {
            // After the first call the cached dictionary is returned as is, so the registry is
            // read at most once unless Save replaces the cache. Callers hold sync; Load takes no
            // lock of its own.
            if (custom != null) return custom;

            var map = new Dictionary<string, Keys>();
            try
            {
                // OpenSubKey returns null when the key does not exist yet, for example before any
                // shortcut was changed, which leaves the map empty.
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    if (key != null)
                        foreach (string name in key.GetValueNames())
                        {
                            // Every value name is loaded, including names that match no item Id.
                            // Such entries take part in nothing here, but Save writes them back
                            // unchanged.
                            object value = key.GetValue(name);
                            int keys;
                            // Values go through ToString and int.TryParse, so DWORD values and
                            // numeric strings are both accepted, and anything unparsable is
                            // skipped.
                            if (value != null && int.TryParse(value.ToString(), out keys))
                                map[name] = (Keys)keys;
                        }
                }
            }
            catch (Exception)
            {
            }

            // The map is cached even when it is empty or a read failed part way. That result then
            // stands for the rest of the run, with no retry.
            custom = map;
            return map;
        }

        /// <summary>
        /// Takes the map that Load handed out, updates the cache and Version first, then mirrors
        /// the map into the registry.
        /// </summary>
        private static void Save(Dictionary<string, Keys> map)
        {
            custom = map;
            // This runs before the registry write, so the new keys take effect in this session
            // even if the write below throws and is swallowed.
            Version++;

            try
            {
                // CreateSubKey opens the key, or creates it on first use, with write access.
                using (var key = Registry.CurrentUser.CreateSubKey(RegistryPath))
                {
                    // All old values are deleted first, so overrides removed by Set or Reset also
                    // vanish from the registry. Passing false suppresses the error for a value
                    // that is already gone.
                    foreach (string name in key.GetValueNames())
                        key.DeleteValue(name, false);
                    // Each key combination is written as a DWORD holding the full Keys value,
                    // modifier bits included, which Load casts straight back to Keys.
                    foreach (var pair in map)
                        key.SetValue(pair.Key, (int)pair.Value, RegistryValueKind.DWord);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cached overrides, id → key. Null until the first Load; after that it is only ever
        /// replaced by the map passed to Save.
        /// </summary>
        private static Dictionary<string, Keys> custom;

        // -------------------------------------------------
        // کوتاه‌نویس‌های ثبت فهرست
        // -------------------------------------------------

        private static Item General(string id, string group, string title, string keyText, Keys fixedKey = Keys.None)
        {
            // General items never have a default key, so Get returns None for them unless an
            // override was saved. KeyText is the hint text shown for the item, and Fixed defaults
            // to None when no key is given.
            return new Item
            {
                Id = id,
                Scope = Scope.General,
                Group = group,
                Title = title,
                Default = Keys.None,
                KeyText = keyText,
                Fixed = fixedKey
            };
        }

        private static Item Main(string id, string group, string title)
        {
            // Main item with no default key; it stays unassigned until the user picks one.
            return new Item { Id = id, Scope = Scope.Main, Group = group, Title = title, Default = Keys.None };
        }

        private static Item Main(string id, string group, string title, Keys key)
        {
            // Main item that starts on the given key; only MainFundStatus uses this overload in
            // the catalogue.
            return new Item { Id = id, Scope = Scope.Main, Group = group, Title = title, Default = key };
        }

        private static Item Touch(string id, string group, string title, Keys key)
        {
            // Touch items always start on a default key; Section and Forms are left null.
            return new Item { Id = id, Scope = Scope.Touch, Group = group, Title = title, Default = key };
        }

        private static Item Form(string id, string section, string group, string title, Keys key, params string[] forms)
        {
            // params lets a call list form names inline or pass an existing array such as
            // DefinitionForms. That array becomes Forms itself, so an item shares it with any
            // other item given the same array.
            return new Item { Id = id, Scope = Scope.Form, Section = section, Group = group, Title = title, Default = key, Forms = forms };
        }
    }
}
