using System.Net;
using System.Net.Sockets;

namespace BellaVan.Classes.Mobile
{
    /// <summary>Direct connection of the phone to this machine through the router's public address.</summary>
    internal static class clsMobileDirect
    {
        /// <summary>
        /// Whether the address can be reached from the internet: an IPv4 address outside the
        /// private (10/8, 172.16/12, 192.168/16), shared carrier (100.64/10), loopback,
        /// link-local and reserved ranges.
        /// </summary>
        public static bool IsPublicAddress(string address)
        {
            IPAddress ip;
            if (!IPAddress.TryParse((address ?? "").Trim(), out ip) || ip.AddressFamily != AddressFamily.InterNetwork) return false;
            byte[] b = ip.GetAddressBytes();
            if (b[0] == 0 || b[0] == 10 || b[0] == 127 || b[0] >= 224) return false;
            if (b[0] == 100 && b[1] >= 64 && b[1] <= 127) return false;
            if (b[0] == 169 && b[1] == 254) return false;
            if (b[0] == 172 && b[1] >= 16 && b[1] <= 31) return false;
            if (b[0] == 192 && b[1] == 168) return false;
            return true;
        }
    }
}
