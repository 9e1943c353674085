namespace BellaVan.Classes.PcPos
{
    /// <summary>پروتکل یک شرکت PSP برای فرستادن مبلغ فروش به کارتخوان</summary>
    internal interface IPcPosProtocol
    {
        PcPosResult RequestPayment(PcPosLink link, decimal amountRial);
    }

    /// <summary>پروتکلی که خودش می‌تواند کارتخوانش را روی درگاه سریال یا شبکه بشناسد</summary>
    internal interface IPcPosIdentify
    {
        /// <summary>درگاه‌های شبکه‌ای که جستجو در آن‌ها انجام می‌شود</summary>
        int[] LanPorts { get; }
        bool IsMineSerial(string comPort);
        bool IsMineLan(string host, int port);
    }

    /// <summary>یک شرکت ارائه‌دهنده کارتخوان و درگاهی که معمولاً به آن گوش می‌دهد</summary>
    internal class PcPosProvider
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public int DefaultPort { get; set; }

        /// <summary>The settings' provider list shows the company's name.</summary>
        public override string ToString() { return Title; }
    }
}
