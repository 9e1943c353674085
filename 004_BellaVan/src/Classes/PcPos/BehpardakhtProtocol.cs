// Stand-in: the Behpardakht (BPM) terminal's message protocol is the maker's and is not available here;
// this class only checks that the terminal answers and reports that the payment was not sent.
using System;
using System.IO.Ports;

namespace BellaVan.Classes.PcPos
{
    /// <summary>
    /// پروتکل کارتخوان به‌پرداخت ملت. ارتباط (شبکه روی پورت ۱۰۲۴ یا سریال) آزموده می‌شود، ولی
    /// پیام خرید این دستگاه در این نسخه نیست، پس مبلغ فرستاده نمی‌شود و نتیجه ناموفق است.
    /// </summary>
    internal class BehpardakhtProtocol : IPcPosProtocol
    {
        public PcPosResult RequestPayment(PcPosLink link, decimal amountRial)
        {
            bool reachable;
            if (!string.IsNullOrWhiteSpace(link.Host))
                reachable = PcPosDiscovery.Open(link.Host.Trim(), link.Port > 0 ? link.Port : PcPosProviders.Find("behpardakht").DefaultPort, 3000);
            else
            {
                try { using (var sp = new SerialPort(link.ComPort ?? "")) { sp.Open(); reachable = true; } }
                catch (Exception) { reachable = false; }
            }
            return new PcPosResult
            {
                Success = false,
                Message = reachable
                    ? "کارتخوان به‌پرداخت پاسخ داد، ولی ارسال مبلغ به این دستگاه در این نسخه پشتیبانی نمی‌شود؛ مبلغ را روی دستگاه وارد کنید."
                    : "کارتخوان به‌پرداخت پیدا نشد؛ روشن بودن دستگاه و اتصال کابل یا شبکه آن را بررسی کنید."
            };
        }
    }
}
