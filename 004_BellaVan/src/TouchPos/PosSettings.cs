using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.TouchPos
{
    /// <summary>یک چاپگر مقصد رسید: نام چاپگر (خالی = پیش‌فرض ویندوز)، عنوان روی رسید و تعداد نسخه.</summary>
    public class PrintTarget
    {
        public string PrinterName { get; set; }
        public string Caption { get; set; }
        public int Copies { get; set; }
    }

    /// <summary>
    /// تنظیمات صندوق لمسی. اطلاعات فروشگاه، مالیات، مشتری نقدی و انبار از تنظیمات برنامه
    /// (جدول گزینه‌ها) خوانده می‌شوند؛ چاپگرها، عرض رسید و پهنای سبد مخصوص همین رایانه‌اند
    /// و در پرونده محلی ذخیره می‌شوند.
    /// </summary>
    public class PosSettings
    {
        /// <summary>نام گزینه‌ای که نوع فاکتور فروش (معمولی / تاچ) را نگه می‌دارد؛ «1» یعنی تاچ.</summary>
        public const string TouchInvoiceModeOption = "TouchInvoiceMode";
        /// <summary>نام گزینهٔ «درخواست انتخاب میز یا بیرون‌بر»؛ «1» یعنی روشن.</summary>
        public const string AskTableOption = "TouchAskTable";

        // ---- برنامه و پایگاه داده ----
        public string ConnectionString { get; set; }
        public int StoreId { get; set; }
        public short UserId { get; set; }
        public byte InvoiceType { get; set; }
        public byte RecycleExist { get; set; }
        public byte RecycleEdit { get; set; }
        public long CustomerId { get; set; }
        public int RepositoryId { get; set; }
        public int SalesManId { get; set; }
        public int InstallerId { get; set; }
        public byte ProductDiscountMode { get; set; }
        public bool EachStoreOnlyEditOwnData { get; set; }
        public bool EachStoreUseOwnFactor { get; set; }
        public string ProductImageFolder { get; set; }
        public bool AskTable { get; set; }

        // ---- مالیات ----
        public bool ApplyTax { get; set; }
        public decimal TaxPercent { get; set; }
        public decimal TaxCityPercent { get; set; }

        // ---- سربرگ رسید ----
        public string ShopName { get; set; }
        public string ShopSubTitle { get; set; }
        public string ShopAddress { get; set; }
        public string ShopTel { get; set; }
        public string FooterMessage { get; set; }
        public string CurrencyUnit { get; set; }

        // ---- چاپ (محلی) ----
        public string PrinterName { get; set; }
        public string PrinterCaption { get; set; }
        public int PrintCopies { get; set; }
        public bool Printer2Enabled { get; set; }
        public string Printer2Name { get; set; }
        public string Printer2Caption { get; set; }
        public int Printer2Copies { get; set; }
        public int ReceiptWidthMm { get; set; }
        public int ReceiptOffsetMm { get; set; }
        public bool DirectPrint { get; set; }
        public bool PrintPreview { get; set; }
        public int DefaultTableCount { get; set; }
        public int CartWidth { get; set; }

        // ---- کارهای پس از ثبت فاکتور ----
        public Action<long, long, List<PosPayment>> SavePayments { get; set; }
        public Action<long> AfterInvoiceSaved { get; set; }
        public Action<long, long> AfterInvoiceEdited { get; set; }

        public PosSettings()
        {
            InvoiceType = 2;
            RecycleExist = 1;
            RecycleEdit = 2;
            StoreId = 1;
            CurrencyUnit = "ریال";
            PrinterCaption = "صندوق";
            PrintCopies = 1;
            Printer2Caption = "آشپزخانه";
            Printer2Copies = 1;
            ReceiptWidthMm = 80;
            PrintPreview = true;
            DefaultTableCount = 20;
            CartWidth = 460;
        }

        /// <summary>پیش‌نمایش فقط وقتی چاپ مستقیم خاموش است.</summary>
        public bool ShowPreview { get { return PrintPreview && !DirectPrint; } }

        /// <summary>چاپگر رسید و در صورت روشن بودن، چاپگر دوم.</summary>
        public IEnumerable<PrintTarget> PrintTargets()
        {
            yield return new PrintTarget { PrinterName = PrinterName, Caption = PrinterCaption, Copies = PrintCopies };
            if (Printer2Enabled && !string.IsNullOrEmpty(Printer2Name))
                yield return new PrintTarget { PrinterName = Printer2Name, Caption = Printer2Caption, Copies = Printer2Copies };
        }

        /// <summary>تنظیمات از برنامهٔ جاری: کاربر، انبار، گزینه‌ها و تنظیمات محلی این رایانه.</summary>
        public static PosSettings FromApplication()
        {
            var s = new PosSettings
            {
                ConnectionString = clsPublic.strConnectionString,
                StoreId = clsPublic.StoreId,
                UserId = clsPublic.shortUserID,
                InvoiceType = (byte)ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.FactoreForosh,
                RecycleExist = (byte)ObvaVo.Windows.Enumaration.Recycle.Exist,
                RecycleEdit = (byte)ObvaVo.Windows.Enumaration.Recycle.Edit,
                ProductImageFolder = Application.StartupPath,
                SavePayments = (invoiceId, replacedInvoiceId, payments) => Classes.clsInvoicePayment.Save(invoiceId, replacedInvoiceId, payments),
            };
            // A setting that cannot be read keeps its default, so the till still opens.
            Try(() => s.CustomerId = clsOption.RapidSaleCustomerID);
            Try(() => s.RepositoryId = clsOption.SelectRepositoryNameAutomatic ? clsOption.SelectRepositoryNameAutomaticNumber : 0);
            Try(() => s.ProductDiscountMode = clsOption.CalculateProductDiscountInSalesFromTblProduct);
            Try(() => s.EachStoreOnlyEditOwnData = clsOption.EachStoreOnlyEditOwnData);
            Try(() => s.EachStoreUseOwnFactor = clsOption.EachStoreUseOwnFactor);
            Try(() => s.TaxPercent = clsOption.Tax);
            Try(() => s.TaxCityPercent = clsOption.TaxCity);
            Try(() => s.ApplyTax = clsOption.SelectTaxInSales);
            Try(() => s.ShopName = clsOption.StoreName);
            Try(() => s.ShopSubTitle = clsOption.StoreNameSubTitle);
            Try(() => s.ShopAddress = clsOption.StoreAddress);
            Try(() => s.ShopTel = clsOption.StoreTel);
            Try(() => s.FooterMessage = clsOption.InvoiceFooterMessage);
            Try(() => s.CurrencyUnit = Crm.CrmSuggest.MoneyUnit);
            Try(() => s.AskTable = clsOption.TextOptionGet(AskTableOption) == "1");
            s.LoadLocal();
            return s;
        }

        /// <summary>فروش از صفحهٔ لمسی انجام شود (به جای فرم فاکتور فروش).</summary>
        public static bool IsTouchInvoiceMode()
        {
            try { return clsOption.TextOptionGet(TouchInvoiceModeOption) == "1"; }
            catch (Exception) { return false; }
        }

        /// <summary>پهنای سبد را در تنظیمات محلی این رایانه نگه می‌دارد.</summary>
        public static void SetCartWidth(int width)
        {
            var values = ReadLocal();
            values["CartWidth"] = width.ToString(CultureInfo.InvariantCulture);
            WriteLocal(values);
        }

        /// <summary>تنظیمات چاپ و میز را در پرونده محلی این رایانه ذخیره می‌کند.</summary>
        public void SaveLocal()
        {
            var values = ReadLocal();
            values["PrinterName"] = PrinterName ?? "";
            values["PrinterCaption"] = PrinterCaption ?? "";
            values["PrintCopies"] = PrintCopies.ToString(CultureInfo.InvariantCulture);
            values["Printer2Enabled"] = Printer2Enabled ? "1" : "0";
            values["Printer2Name"] = Printer2Name ?? "";
            values["Printer2Caption"] = Printer2Caption ?? "";
            values["Printer2Copies"] = Printer2Copies.ToString(CultureInfo.InvariantCulture);
            values["ReceiptWidthMm"] = ReceiptWidthMm.ToString(CultureInfo.InvariantCulture);
            values["ReceiptOffsetMm"] = ReceiptOffsetMm.ToString(CultureInfo.InvariantCulture);
            values["DirectPrint"] = DirectPrint ? "1" : "0";
            values["PrintPreview"] = PrintPreview ? "1" : "0";
            values["DefaultTableCount"] = DefaultTableCount.ToString(CultureInfo.InvariantCulture);
            values["ApplyTax"] = ApplyTax ? "1" : "0";
            values["CartWidth"] = CartWidth.ToString(CultureInfo.InvariantCulture);
            WriteLocal(values);
        }

        private void LoadLocal()
        {
            Dictionary<string, string> v;
            try { v = ReadLocal(); }
            catch (Exception) { return; }
            string text;
            if (v.TryGetValue("PrinterName", out text)) PrinterName = text.Length == 0 ? null : text;
            if (v.TryGetValue("PrinterCaption", out text)) PrinterCaption = text;
            if (v.TryGetValue("Printer2Name", out text)) Printer2Name = text.Length == 0 ? null : text;
            if (v.TryGetValue("Printer2Caption", out text)) Printer2Caption = text;
            PrintCopies = Int(v, "PrintCopies", PrintCopies);
            Printer2Enabled = Int(v, "Printer2Enabled", Printer2Enabled ? 1 : 0) == 1;
            Printer2Copies = Int(v, "Printer2Copies", Printer2Copies);
            ReceiptWidthMm = Int(v, "ReceiptWidthMm", ReceiptWidthMm);
            ReceiptOffsetMm = Int(v, "ReceiptOffsetMm", ReceiptOffsetMm);
            DirectPrint = Int(v, "DirectPrint", DirectPrint ? 1 : 0) == 1;
            PrintPreview = Int(v, "PrintPreview", PrintPreview ? 1 : 0) == 1;
            DefaultTableCount = Int(v, "DefaultTableCount", DefaultTableCount);
            ApplyTax = Int(v, "ApplyTax", ApplyTax ? 1 : 0) == 1;
            CartWidth = Int(v, "CartWidth", CartWidth);
        }

        private static int Int(Dictionary<string, string> values, string key, int fallback)
        {
            string text;
            int n;
            return values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : fallback;
        }

        private static void Try(Action read)
        {
            try { read(); }
            catch (Exception) { }
        }

        private static string LocalPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "BellaVan", "TouchPos.settings");
            }
        }

        /// <summary>هر سطر «نام=مقدار»؛ نبودن پرونده یعنی همه پیش‌فرض.</summary>
        private static Dictionary<string, string> ReadLocal()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(LocalPath)) return values;
            foreach (string line in File.ReadAllLines(LocalPath, System.Text.Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
            return values;
        }

        private static void WriteLocal(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LocalPath));
            File.WriteAllLines(LocalPath, values.Select(kv => kv.Key + "=" + kv.Value), System.Text.Encoding.UTF8);
        }
    }
}
