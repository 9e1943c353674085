using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// باز کردن دهانه در روتر از طریق UPnP (AddPortMapping) برای دسترسی مستقیم
    /// از بیرون به این کامپیوتر.
    ///
    /// پروتکل:
    ///   ۱) جستجوی روتر در شبکه محلی (SSDP روی چندپخشی ‎239.255.255.250:1900)
    ///   ۲) خواندن توصیف دستگاه ← پیدا کردن سرویس WANIPConnection / WANPPPConnection
    ///   ۳) فرمان SOAP ‎AddPortMapping‎ برای هدایت پورت بیرونی به پورت همین کامپیوتر
    ///
    /// موفقیت باز کردن دهانه فقط وقتی است که دو شرط برقرار باشد:
    ///   روتر بگوید می‌پذیرم + آدرس اینترنت روتر واقعا عمومی باشد؛ پس آدرس
    /// عمومی روتر بررسی می‌شود.
    /// </summary>
    internal static class clsMobileUpnp
    {
        /// <summary>
        /// آدرس توصیف دستگاه روتر؛ اگر مقدار داشته باشد به جای جستجوی شبکه به کار می‌رود.
        /// </summary>
        internal static string DescriptionOverride = null;

        /// <summary>
        /// مهلت هر درخواست HTTP به روتر؛ بی مهلت، روتری که پاسخ نمی‌دهد
        /// باز کردن دهانه را معطل نگه می‌دارد.
        /// </summary>
        private const int SoapTimeoutMs = 5000;

        public sealed class Mapping
        {
            // وضعیت نگه‌داشته شده برای حذف
            public string ControlUrl;
            public string ExternalIp;
            public int ExternalPort;
            public string LocalIp;
            public string ServiceType;
        }

        /// <summary>
        /// دهانه را باز می‌کند. موفقیت = آدرس عمومی + ‎mapping‎؛
        /// شکست = null و ‎why‎ پر می‌شود.
        /// </summary>
        public static Mapping Open(int internalPort, string description, out string why)
        {
            why = null;
            try
            {
                string location = DescriptionOverride ?? Discover(2500);
                if (location == null)
                {
                    why = "روتر UPnP پیدا نشد";
                    return null;
                }

                Mapping m = ReadDescription(location);
                if (m == null)
                {
                    why = "روتر سرویس باز کردن پورت ندارد";
                    return null;
                }

                // NewInternalClient must be this PC's address on the interface that reaches the
                // router. Taking it from the control URL's host matters on a PC with several
                // network cards.
                m.LocalIp = LocalIpToward(new Uri(m.ControlUrl).Host);
                if (m.LocalIp == null)
                {
                    why = "آدرس این کامپیوتر در شبکه معلوم نشد";
                    return null;
                }

                // GetExternalIPAddress goes to the same control URL. A reply without
                // NewExternalIPAddress comes back as null and is rejected below, so a router
                // without a public address is never asked to map a port.
                m.ExternalIp = Soap(m, "GetExternalIPAddress", "", "NewExternalIPAddress");
                if (string.IsNullOrEmpty(m.ExternalIp)
                    || !clsMobileDirect.IsPublicAddress(m.ExternalIp))
                {
                    why = "آدرس روتر عمومی نیست (" + (m.ExternalIp ?? "نامعلوم")
                          + ")؛ اینترنت NAT اپراتوری دارد";
                    return null;
                }

                // اگر دهانه با مهلت ۶۰ دقیقه پذیرفته نشد، مهلت بی‌موعد ‎0‎ امتحان می‌شود.
                int[] lease = new[] { 3600, 0 };
                // چند پورت بیرونی به ترتیب امتحان می‌شود؛ اگر روتر پورتی را نپذیرفت، پورت بعدی.
                foreach (int external in new int[] { internalPort, internalPort + 100, internalPort + 101 })
                {
                    // Each external port gets at most two AddPortMapping calls. The first asks for
                    // a 3600-second lease and the second for 0, so the whole search makes at most
                    // six calls.
                    foreach (int le in lease)
                    {
                        string add = AddMapping(m, external, internalPort, description, le);
                        if (add == null)
                        {
                            // ExternalPort is only set here, on success. Close depends on it to
                            // delete the same mapping.
                            m.ExternalPort = external;
                            return m;
                        }

                        // فقط کد ‎725‎ (مهلت بلند پذیرفته نشد) به مهلت بعدی می‌رود؛
                        // هر خطای دیگر: پورت بعدی.
                        if (add != "725")
                        {
                            break;
                        }
                    }
                }

                why = "روتر باز کردن پورت را نپذیرفت";
                return null;
            }
            catch (Exception ex)
            {
                why = "UPnP: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// دهانه را می‌بندد (برنامه هنگام بسته شدن). شکست خاموش.
        /// </summary>
        public static void Close(Mapping m)
        {
            if (m == null)
            {
                return;
            }

            try
            {
                // NewRemoteHost is empty, matching the empty NewRemoteHost in AddMapping. The
                // router identifies a mapping by remote host, external port and protocol.
                Soap(m, "DeletePortMapping",
                     "<NewRemoteHost></NewRemoteHost><NewExternalPort>" + m.ExternalPort
                     + "</NewExternalPort><NewProtocol>TCP</NewProtocol>",
                     null);
            }
            catch (Exception)
            {
            }
        }

        // ------------------------------------------------------------------
        // جستجو: ‎SSDP M-SEARCH‎؛ روتر نشانی توصیف‌گر خود را در سرآیند LOCATION پاسخ می‌آورد.
        // ------------------------------------------------------------------
        private static string Discover(int timeoutMs)
        {
            // IPv4 only, because the SSDP multicast group used here is an IPv4 address.
            using (UdpClient udp = new UdpClient(AddressFamily.InterNetwork))
            {
                udp.Client.ReceiveTimeout = timeoutMs;
                string search =
                    "M-SEARCH * HTTP/1.1\r\n"
                    + "HOST: 239.255.255.250:1900\r\n"
                    + "MAN: \"ssdp:discover\"\r\n"
                    + "MX: 2\r\n"
                    + "ST: urn:schemas-upnp-org:device:InternetGatewayDevice:1\r\n\r\n";
                byte[] bytes = Encoding.ASCII.GetBytes(search);
                udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900));

                // ReceiveTimeout limits each single wait, and this deadline limits the total.
                // Replies without a LOCATION header just keep the loop going until time runs out.
                DateTime until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (DateTime.UtcNow < until)
                {
                    try
                    {
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        string text = Encoding.ASCII.GetString(udp.Receive(ref from));
                        foreach (string line in text.Split(new[] { "\r\n" }, StringSplitOptions.None))
                        {
                            if (line.StartsWith("LOCATION:", StringComparison.OrdinalIgnoreCase))
                            {
                                // 9 is the length of "LOCATION:". Only the first reply that
                                // carries a location is used.
                                return line.Substring(9).Trim();
                            }
                        }
                    }
                    catch (SocketException)
                    {
                        // A receive timeout raises SocketException, which ends the search with no
                        // router found.
                        break;
                    }
                }

                return null;
            }
        }

        private static Mapping ReadDescription(string url)
        {
            string xml = Get(url);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // نشانی پایه هر سرویس: URLBase‎ سند، یا نشانی خود توصیف‌گر
            string baseUrl = null;
            // If several URLBase elements appear, the last one wins.
            foreach (XmlNode b in doc.GetElementsByTagName("URLBase"))
            {
                baseUrl = b.InnerText.Trim();
            }

            // The first service of either WAN connection type is used. Later matches are ignored.
            foreach (XmlNode svc in doc.GetElementsByTagName("service"))
            {
                string type = null;
                string control = null;
                foreach (XmlNode child in svc.ChildNodes)
                {
                    if (child.LocalName == "serviceType")
                    {
                        type = child.InnerText.Trim();
                    }
                    if (child.LocalName == "controlURL")
                    {
                        control = child.InnerText.Trim();
                    }
                }

                if (type == null || control == null)
                {
                    continue;
                }

                // فقط سرویس WANIPConnection یا WANPPPConnection دهانه باز می‌کند.
                if (type.Contains("WANIPConnection") || type.Contains("WANPPPConnection"))
                {
                    Uri baseUri = new Uri(string.IsNullOrEmpty(baseUrl) ? url : baseUrl);
                    return new Mapping
                    {
                        ServiceType = type,
                        ControlUrl = new Uri(baseUri, control).ToString()
                    };
                }
            }

            return null;
        }

        // اتصال UDP بدون ارسال داده، نشانی کارت شبکه‌ای را می‌دهد که به سمت روتر می‌رود
        private static string LocalIpToward(string host)
        {
            try
            {
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    // Connect on a UDP socket only picks a route and local address. No packet is
                    // sent.
                    s.Connect(host, 9);
                    return ((IPEndPoint)s.LocalEndPoint).Address.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        // ------------------------------------------------------------------
        // SOAP
        // ------------------------------------------------------------------
        // null = پذیرفته شد؛ وگرنه کد خطای روتر:
        // ‎718‎ = پورت در اختیار دیگری است، ‎725‎ = مهلت بلند پذیرفته نشد، ‎error‎ = خطای دیگر.
        private static string AddMapping(Mapping m, int external, int internalPort, string description, int lease)
        {
            string args =
                "<NewRemoteHost></NewRemoteHost>"
                + "<NewExternalPort>" + external + "</NewExternalPort>"
                + "<NewProtocol>TCP</NewProtocol>"
                + "<NewInternalPort>" + internalPort + "</NewInternalPort>"
                + "<NewInternalClient>" + m.LocalIp + "</NewInternalClient>"
                + "<NewEnabled>1</NewEnabled>"
                + "<NewPortMappingDescription>" + System.Security.SecurityElement.Escape(description) + "</NewPortMappingDescription>"
                + "<NewLeaseDuration>" + lease + "</NewLeaseDuration>";
            try
            {
                Soap(m, "AddPortMapping", args, null);
                return null;
            }
            catch (WebException ex)
            {
                // A WebException with no HTTP response means the router could not be reached or
                // did not answer in time. That is rethrown instead of being treated as a refused
                // port.
                HttpWebResponse resp = ex.Response as HttpWebResponse;
                if (resp == null)
                {
                    throw;
                }

                string body;
                // UPnP routers report a refused action as an HTTP error whose SOAP body carries
                // errorCode. The codes are matched as plain text in that body.
                using (resp)
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                if (body.Contains("<errorCode>725</errorCode>"))
                {
                    return "725";
                }
                if (body.Contains("<errorCode>718</errorCode>"))
                {
                    return "718";
                }
                return "error";
            }
        }

        private static string Soap(Mapping m, string action, string args, string wantedElement)
        {
            string body = "<?xml version=\"1.0\"?>"
                          + "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\" "
                          + "s:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">"
                          + "<s:Body>"
                          + "<u:" + action + " xmlns:u=\"" + m.ServiceType + "\">" + args + "</u:" + action + ">"
                          + "</s:Body></s:Envelope>";
            byte[] data = Encoding.UTF8.GetBytes(body);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m.ControlUrl);
            req.Method = "POST";
            // Timeout bounds connecting and getting the response, and ReadWriteTimeout bounds
            // reading the body. Without both, a stalled router would block Open.
            req.Timeout = SoapTimeoutMs;
            req.ReadWriteTimeout = SoapTimeoutMs;
            req.ContentType = "text/xml; charset=\"utf-8\"";
            // The SOAPACTION header has to be the quoted "serviceType#action" form that the body's
            // namespace also uses.
            req.Headers["SOAPACTION"] = "\"" + m.ServiceType + "#" + action + "\"";
            req.ContentLength = data.Length;

            string resultXml;
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                resultXml = reader.ReadToEnd();
            }

            // With no wanted element, the empty string only means the router accepted the call.
            // Failures have already arrived as a WebException from GetResponse.
            if (wantedElement == null)
            {
                return "";
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resultXml);
            // Only the first element with this tag name is used. If it is absent, the result is
            // null.
            foreach (XmlNode node in doc.GetElementsByTagName(wantedElement))
            {
                return node.InnerText.Trim();
            }

            return null;
        }

        private static string Get(string url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Timeout = SoapTimeoutMs;
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
