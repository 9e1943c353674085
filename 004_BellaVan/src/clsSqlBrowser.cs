/*
 * Finds SQL Server instances by broadcasting a SQL Browser request from each usable IPv4 address.
 * Discover binds one UDP socket per address and sends to that subnet's broadcast address,
 * resending once after 600 ms. It then polls all sockets in 100 ms slices until 2500 ms pass,
 * cancelled returns true, or 1000 ms pass after the last parsed answer. Each reply goes through
 * Parse, and each new DataSource reaches onFound once. The sockets and targets lists stay
 * index-aligned for SendRequests. FindSingle runs a full uncancelled discovery and keeps only one
 * instance name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace BellaVan
{
    //------------------------------------------------------------------
    // کشف نمونه‌های SQL Server در شبکه با پروتکل SQL Browser
    // (UDP درگاه 1434)
    //------------------------------------------------------------------
    internal static class clsSqlBrowser
    {
        private const int BrowserPort = 1434;
        /// <summary>
        /// Discovery never runs longer than MaxMilliseconds of polling. IdleMilliseconds counts
        /// only after the first answer.
        /// </summary>
        private const int MaxMilliseconds = 2500;
        private const int IdleMilliseconds = 1000;
        private const int ResendAfterMilliseconds = 600;

        // پیام تفاضای SQL Browser: CLNT_BCAST_EX
        private static readonly byte[] Request = { 0x02 };

        /// <summary>
        /// Holds the fields of one instance read from a browser reply; the values are kept as raw
        /// text.
        /// </summary>
        public sealed class Found
        {
            public string ServerName;
            public string InstanceName;
            public string Version;
            public string TcpPort;

            // رشته آماده برای e.DataSource
            public string DataSource
            {
                get
                {
                    // A named instance gives "Server\Instance", e.g. "PC1" with "SQLEXPRESS" gives
                    // "PC1\SQLEXPRESS". An empty instance name or MSSQLSERVER gives just "PC1".
                    if (!string.IsNullOrEmpty(InstanceName) && !InstanceName.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase))
                        return ServerName + "\\" + InstanceName;
                    return ServerName;
                }
            }
        }

        //--------------------------------------------------------------
        // داده هر پاسخ به شکل زیر است:
        //   بایت 0:   نوع پیام (5 = پاسخ)
        //   بایت 1-2: طول رشته ASCII
        //   سپس رشته‌هایی به شکل `KEY;value;` در هر نمونه با دو
        //   جدایکننده `;;` پشت سر هم
        //--------------------------------------------------------------
        public static void Discover(Func<bool> cancelled, Action<Found> onFound)
        {
            List<Socket> sockets = new List<Socket>();
            List<IPEndPoint> targets = new List<IPEndPoint>();
            // Deduplicates by DataSource ignoring case, since the same server can answer twice or
            // on more than one adapter.
            HashSet<string> known = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            try
            {
                // هر کارت شبکه فعال را جدا برای خودش کاوش می‌کنیم
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Adapters that are down, loopback or tunnel are skipped.
                    if (adapter.OperationalStatus != OperationalStatus.Up)
                        continue;
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        continue;
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                        continue;

                    foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                    {
                        if (unicast.Address.AddressFamily != AddressFamily.InterNetwork)
                            continue;
                        // An address without a mask is skipped because the broadcast address
                        // cannot be derived.
                        if (unicast.IPv4Mask == null)
                            continue;

                        try
                        {
                            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                            socket.EnableBroadcast = true;
                            DisableConnectionReset(socket);
                            // Port 0 lets the system choose a free local port. Binding to the
                            // adapter's address keeps each socket tied to its own network.
                            socket.Bind(new IPEndPoint(unicast.Address, 0));
                            sockets.Add(socket);

                            byte[] address = unicast.Address.GetAddressBytes();
                            byte[] mask = unicast.IPv4Mask.GetAddressBytes();
                            byte[] broadcast = new byte[4];
                            for (int i = 0; i < 4; i++)
                                broadcast[i] = (byte)(address[i] | (~mask[i] & 0xFF));

                            targets.Add(new IPEndPoint(new IPAddress(broadcast), BrowserPort));
                        }
                        catch (SocketException)
                        {
                            // یک NIC ممکن است در دسترس نباشد؛ بقیه
                            // کارت‌ها را امتحان کن
                        }
                    }
                }

                // With no usable address, Discover returns without sending and onFound is never
                // called.
                if (sockets.Count == 0)
                    return;

                Stopwatch overall = Stopwatch.StartNew();
                SendRequests(sockets, targets);
                bool resent = false;
                // -1 means no answer yet, so the idle limit does not end the wait before anything
                // has been heard.
                long lastAnswer = -1;
                // 65535 bytes holds any UDP datagram, so a reply is never cut short by the buffer.
                byte[] buffer = new byte[65535];

                while (overall.ElapsedMilliseconds < MaxMilliseconds && !cancelled())
                {
                    // A single resend covers a lost request or reply.
                    if (!resent && overall.ElapsedMilliseconds >= ResendAfterMilliseconds)
                    {
                        SendRequests(sockets, targets);
                        resent = true;
                    }

                    if (lastAnswer >= 0 && overall.ElapsedMilliseconds - lastAnswer > IdleMilliseconds)
                        break;

                    // Select removes the sockets that have no data from the list it gets, so a
                    // fresh copy is made each pass.
                    List<Socket> readable = new List<Socket>(sockets);
                    try
                    {
                        // The timeout is in microseconds.
                        Socket.Select(readable, null, null, 100000); // 100 ms
                    }
                    catch (SocketException)
                    {
                        // A Select failure ends discovery; the finally block still closes every
                        // socket.
                        break;
                    }

                    foreach (Socket socket in readable)
                    {
                        int size;
                        try
                        {
                            EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                            // The sender's address is not used; each instance's identity comes
                            // from the reply text.
                            size = socket.ReceiveFrom(buffer, ref remote);
                        }
                        catch (SocketException)
                        {
                            // خطای دریافت روی یک کارت، بقیه کارت‌ها را
                            // متوقف نمی‌کند
                            continue;
                        }

                        foreach (Found instance in Parse(buffer, size))
                        {
                            // Only parsed instances reset the idle clock, so malformed packets do
                            // not extend the wait.
                            lastAnswer = overall.ElapsedMilliseconds;
                            // HashSet.Add returns false for a DataSource already reported, so
                            // answers to the resend are not reported twice.
                            if (known.Add(instance.DataSource))
                                onFound(instance);
                        }
                    }
                }
            }
            finally
            {
                foreach (Socket socket in sockets)
                {
                    // Close errors are ignored so every remaining socket still gets closed.
                    try { socket.Close(); } catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// اگر دقیقا یک سرور با چنین نام نمونه‌ای در شبکه پیدا شد،
        /// همان را برمی‌گرداند؛ وگرنه null
        /// </summary>
        public static string FindSingle(string instanceName)
        {
            List<string> matches = new List<string>();
            // The cancel callback always returns false, so the call blocks until the time or idle
            // limit ends discovery.
            Discover(delegate { return false; }, delegate (Found found)
            {
                if (string.Equals(found.InstanceName, instanceName, StringComparison.OrdinalIgnoreCase))
                    matches.Add(found.DataSource);
            });

            // Zero matches or two or more servers with that instance name both give null.
            return matches.Count == 1 ? matches[0] : null;
        }

        private static void SendRequests(List<Socket> sockets, List<IPEndPoint> targets)
        {
            // Index i pairs each socket with the broadcast address of its own subnet.
            for (int i = 0; i < sockets.Count; i++)
            {
                try
                {
                    sockets[i].SendTo(Request, targets[i]);
                }
                catch (SocketException)
                {
                    // ارسال به یک مقصد ممکن است ناموفق باشد؛ بقیه
                    // را امتحان کن
                }
            }
        }

        // ویندوز پس از دریافت پیام ICMP "port unreachable"، دریافت بعدی
        // روی سوکت UDP را با خطای WSAECONNRESET برمی‌گرداند؛ این تنظیم
        // آن رفتار را خاموش می‌کند
        private const int SIO_UDP_CONNRESET = -1744830452;
        private static void DisableConnectionReset(Socket socket)
        {
            try
            {
                socket.IOControl(SIO_UDP_CONNRESET, new byte[4], null);
            }
            catch (Exception)
            {
                // اگر پشتیبانی نشد، خطاها در حلقه دریافت گرفته می‌شوند
            }
        }

        private static IEnumerable<Found> Parse(byte[] data, int length)
        {
            List<Found> result = new List<Found>();
            // Needs at least the 3-byte header plus one data byte, and message type 5.
            if (length < 4 || data[0] != 0x05)
                return result;

            // BitConverter reads the length in machine byte order. The length is capped by the
            // bytes received, so a header claiming 500 bytes in a 200-byte packet reads 197.
            int payloadLength = Math.Min(BitConverter.ToUInt16(data, 1), length - 3);
            string text = Encoding.ASCII.GetString(data, 3, payloadLength);

            // هر نمونه با `;;` جدا می‌شود و داخل آن کلیدها و مقدارها
            // با `;` پشت سر هم
            string[] instances = text.Split(new[] { ";;" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string instance in instances)
            {
                // Tokens alternate key and value:
                // "ServerName;PC1;InstanceName;SQLEXPRESS;tcp;1433" fills four fields. Unknown
                // keys and an unpaired last token are ignored.
                string[] tokens = instance.Split(';');
                Found found = new Found();

                for (int i = 0; i + 1 < tokens.Length; i += 2)
                {
                    switch (tokens[i])
                    {
                        case "ServerName":
                            found.ServerName = tokens[i + 1];
                            break;
                        case "InstanceName":
                            found.InstanceName = tokens[i + 1];
                            break;
                        case "Version":
                            found.Version = tokens[i + 1];
                            break;
                        case "tcp":
                            found.TcpPort = tokens[i + 1];
                            break;
                    }
                }

                // Entries without a ServerName are dropped, since DataSource depends on it.
                if (!string.IsNullOrEmpty(found.ServerName))
                    result.Add(found);
            }

            return result;
        }
    }
}
