using System;
using System.Globalization;
using System.IO.Ports;
using SSP1126.PcPos.BaseClasses;
using SSP1126.PcPos.Infrastructure;

namespace BellaVan.Classes.PcPos
{
    // Saman Kish protocol. Own device host port: 1197.
    // Only a purchase and the connection test are spoken for now.
    internal class SamanProtocol : IPcPosProtocol, IPcPosIdentify
    {
        public const int LanPort = 1197;
        const int ProbeSeconds = 3;     // enough to tell apart a terminal from a silent port
        const int PaySeconds = 120;     // card PIN entry and authorisation run on the device

        /// <summary>
        /// The network search in Relocate looks only on this port.
        /// </summary>
        public int[] LanPorts { get { return new[] { LanPort }; } }

        public bool IsMineSerial(string comPort)
        {
            return Echo(comPort, null);
        }

        /// <summary>
        /// Only the host is handed to the connection test.
        /// </summary>
        public bool IsMineLan(string host, int port)
        {
            return Echo(null, host);
        }

        // The SDK of this family is not thread safe, so one transaction runs at a time.
        static readonly object Gate = new object();

        public PcPosResult RequestPayment(PcPosLink link, decimal amountRial)
        {
            // Relocate runs only when the saved address fails the test, and it rewrites link in
            // place.
            if (!Echo(link.ComPort, LanHost(link)) && !Relocate(link))
                return new PcPosResult { Message = "کارتخوان سامان کیش پیدا نشد؛ روشن بودن دستگاه و اتصال کابل یا شبکه آن را بررسی کنید." };

            // The terminal works with whole currency units (rial at the bank).
            var amount = decimal.Truncate(amountRial).ToString(CultureInfo.InvariantCulture);

            // Fractions are dropped, not rounded: 12500.9 is sent as "12500".
            PosResult result;
            lock (Gate)
            {
                // Closed in finally even when the purchase throws; that exception then reaches the
                // catch in PcPosService.Send.
                PcPosFactory pos = null;
                try
                {
                    pos = Open(link.ComPort, LanHost(link), PaySeconds);
                    // Only the amount is passed; the remaining fields are left empty.
                    result = pos.PcStarterPurchase(amount, string.Empty, string.Empty, string.Empty,
                        null, null, null, -1, null, -1);
                }
                finally { Close(pos); }
            }

            if (result == null) return new PcPosResult { Message = "پاسخی از کارتخوان دریافت نشد." };
            // "00" is the only code taken as approval; anything else, and a null result, is a
            // failure.
            if (result.ResponseCode == "00")
            {
                // RRN is preferred, with the trace number as fallback; with neither, no reference
                // is shown.
                var reference = !string.IsNullOrEmpty(result.RRN) ? result.RRN : result.TraceNumber;
                return new PcPosResult { Success = true, Message = "تراکنش انجام شد." + (string.IsNullOrEmpty(reference) ? "" : " مرجع: " + reference) };
            }
            var reason = string.IsNullOrWhiteSpace(result.ResponseDescription) ? "تراکنش ناموفق بود." : result.ResponseDescription.Trim();
            return new PcPosResult { Message = reason + " (کد " + result.ResponseCode + ")" };
        }

        // A terminal reached over the network wins; without network coordinates the
        // saved serial port is used.
        static string LanHost(PcPosLink link) => string.IsNullOrWhiteSpace(link.Host) ? null : link.Host.Trim();

        /// <summary>
        /// A host wins over comPort; seconds is the timeout given to Initialization.
        /// </summary>
        static PcPosFactory Open(string comPort, string host, int seconds)
        {
            var pos = new PcPosFactory();
            pos.CardSwiped += delegate { };
            pos.PosResultReceived += delegate { };
            if (host != null) pos.SetLan(host);
            else pos.SetCom(comPort);
            pos.Initialization(ResponseLanguage.Farsi, seconds, AsyncType.None);
            return pos;
        }

        /// <summary>
        /// Errors while disposing are swallowed so they cannot replace the transaction's outcome.
        /// </summary>
        static void Close(PcPosFactory f)
        {
            if (f == null) return;
            try { f.Dispose(); } catch (Exception) { }
        }

        // A terminal counts as found only when it answers the connection test.
        static bool Echo(string comPort, string host)
        {
            // With no address at all the SDK is never opened.
            if (host == null && string.IsNullOrEmpty(comPort)) return false;
            // Shares Gate with payments, so a probe waits while a payment runs.
            lock (Gate)
            {
                PcPosFactory pos = null;
                try
                {
                    pos = Open(comPort, host, ProbeSeconds);
                    var result = pos.ConnectionTest();
                    return result != null && result.ResponseCode == "00";
                }
                catch (Exception) { return false; }
                finally { Close(pos); }
            }
        }

        // The stored address no longer answers: look for the terminal on another serial
        // port or elsewhere on the network, the kind of connection in use first, and save
        // where it was found.
        bool Relocate(PcPosLink link)
        {
            Func<bool> viaSerial = delegate
            {
                // Ports are tried in name order, so "COM10" comes before "COM2"; the saved port is
                // skipped and each try takes up to ProbeSeconds.
                var comPort = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(SerialPort.GetPortNames(), n => n), n => n != link.ComPort && IsMineSerial(n));
                if (comPort == null) return false;
                // An empty host makes LanHost null, so later calls use the serial port.
                link.Host = ""; link.Port = 0; link.ComPort = comPort;
                return true;
            };
            Func<bool> viaLan = delegate
            {
                var found = System.Linq.Enumerable.FirstOrDefault(PcPosDiscovery.ScanNetwork(LanPorts), f => f.Host != link.Host && IsMineLan(f.Host, f.Port));
                if (found == null) return false;
                link.Host = found.Host; link.Port = found.Port; link.ComPort = null;
                return true;
            };
            // The kind of connection in use is searched first: a link with a host tries the
            // network before serial ports.
            var moved = LanHost(link) != null ? viaLan() || viaSerial() : viaSerial() || viaLan();
            if (!moved) return false;

            try
            {
                // Edits the freshly loaded copy, and only if the bank still uses the same
                // provider, so a link changed meanwhile is not overwritten.
                PcPosSettings.Load();
                var saved = PcPosSettings.ForBank(link.BankId);
                if (saved != null && saved.ProviderKey == link.ProviderKey)
                {
                    saved.Host = link.Host; saved.Port = link.Port; saved.ComPort = link.ComPort;
                    PcPosSettings.Save();
                }
            }
            catch (Exception) { }
            // True even when saving failed; the link in memory already points at the new place.
            return true;
        }
    }
}
