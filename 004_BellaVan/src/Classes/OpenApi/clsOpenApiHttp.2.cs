/*
 * Runs a small blocking HTTP/1.1 server that reads one request per TCP connection and turns it
 * into an OpenApiRequest. It passes that request to the handler given to the constructor and
 * writes back the handler's OpenApiResponse as JSON. Start binds the listener and launches a
 * background accept thread. Accept takes each connection, reserves one of the slots and queues
 * Serve on the thread pool. Serve parses the request line, query, headers and a Content-Length
 * body, and sends at most one response through Write with Connection: close. Stop sets the stopped
 * flag and closes the listener, which ends the accept loop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.OpenApi
{
    // سرور HTTP برای API عمومی.
    //   • وسعت و حجم قطعی: سقف اتصال، سقف سرآیند و بدنه، مهلت دریافت و ارسال.
    //   • خطایی که در نقطهی پایان پیش بیاید، با کد «خطای سرور» (500) برمیگردد.
    internal sealed class clsOpenApiHttp
    {
        /// <summary>
        /// The header size is compared with MaxHeader only after each 4096-byte read. The buffered
        /// head can therefore exceed it by up to one read before 431 is sent.
        /// </summary>
        const int MaxHeader = 16 * 1024;
        const int MaxBody = 1024 * 1024;
        const int MaxConnections = 16;
        /// <summary>
        /// Serve applies this as both the receive and the send timeout. A stalled read or write
        /// then throws, and the connection is dropped without a reply.
        /// </summary>
        const int TimeoutMs = 15000;

        readonly TcpListener listener;
        readonly Func<OpenApiRequest, OpenApiResponse> handler;
        /// <summary>
        /// The accept thread reads this flag while Stop sets it from another thread. Volatile keeps
        /// the loop from using a stale value.
        /// </summary>
        volatile bool stopped;
        public int Port { get; private set; }

        /// <summary>
        /// Holds one permit per in-flight connection. Accept takes a permit without waiting, and
        /// the worker returns it in finally after closing the client.
        /// </summary>
        readonly SemaphoreSlim slots = new SemaphoreSlim(MaxConnections);

        public clsOpenApiHttp(IPAddress address, int port, Func<OpenApiRequest, OpenApiResponse> handler)
        {
            this.handler = handler;
            this.listener = new TcpListener(address, port);
            this.Port = port;
        }

        /// <summary>
        /// Reading Port back from LocalEndpoint means that a port of 0 passed to the constructor
        /// reports the port the system actually chose.
        /// </summary>
        public void Start()
        {
            this.listener.Server.ExclusiveAddressUse = true;
            this.listener.Start(64);
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            Thread t = new Thread(this.Accept);
            t.IsBackground = true;
            t.Name = "OpenApiHttp";
            t.Start();
        }

        public void Stop()
        {
            // The flag is set before the listener is closed. The exception AcceptTcpClient then
            // throws is taken as shutdown and ends the loop instead of being retried.
            this.stopped = true;
            try
            {
                this.listener.Stop();
            }
            catch (Exception)
            {
            }
        }

        void Accept()
        {
            while (!this.stopped)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (this.stopped)
                        break;
                    // An accept failure while running is followed by a 200 ms pause, so a
                    // repeating error does not spin the thread.
                    Thread.Sleep(200);
                    continue;
                }
                // When all 16 slots are busy, the client gets an immediate 503 written from this
                // thread and is closed, rather than waiting for a slot.
                if (!this.slots.Wait(0))
                {
                    try
                    {
                        Write(client.GetStream(), new OpenApiResponse {Status = 503, Json = Error("busy", "سرور مشغول است؛ چند لحظه بعد دوباره امتحان کنید.")});
                    }
                    catch (Exception)
                    {
                    }
                    client.Close();
                    continue;
                }
                // The queued worker owns client: it closes the client and releases the slot in
                // every case. Any exception from Serve, such as a read timeout, is swallowed, so
                // the connection simply ends with no response.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        this.Serve(client);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        try { client.Close(); } catch (Exception) { }
                        this.slots.Release();
                    }
                });
            }
        }

        /// <summary>
        /// Puts code and message both inside an error object and at the top level. For example,
        /// Error("busy", "x") yields
        /// {"error":{"code":"busy","message":"x"},"code":"busy","message":"x"}.
        /// </summary>
        internal static string Error(string code, string message)
        {
            return new JObject {{"error", new JObject {{"code", code}, {"message", message}}}, {"code", code}, {"message", message}}.ToString(Formatting.None);
        }

        void Serve(TcpClient client)
        {
            client.ReceiveTimeout = TimeoutMs;
            client.SendTimeout = TimeoutMs;
            NetworkStream stream = client.GetStream();

            OpenApiRequest req = new OpenApiRequest();
            req.RemoteIp = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();

            // سرآیند را تا \r\n\r\n میخوانیم؛ بایت اضافه جلو میماند تا بدنه همان را ببیند.
            MemoryStream head = new MemoryStream();
            // After each chunk the whole buffer is rescanned from the start for CR LF CR LF. A
            // terminator split across two reads is therefore still found.
            byte[] one = new byte[4096];
            int headerEnd = -1;
            byte[] leftover = new byte[0];
            while (headerEnd < 0)
            {
                int n = stream.Read(one, 0, one.Length);
                // If the peer closes before the header ends, no response is written.
                if (n <= 0)
                    return;
                head.Write(one, 0, n);
                byte[] all = head.ToArray();
                for (int i = 3; i < all.Length; i++)
                {
                    if (all[i - 3] == 13 && all[i - 2] == 10 && all[i - 1] == 13 && all[i] == 10)
                    {
                        headerEnd = i + 1;
                        leftover = new byte[all.Length - headerEnd];
                        Array.Copy(all, headerEnd, leftover, 0, leftover.Length);
                        break;
                    }
                }
                if (headerEnd < 0 && head.Length > MaxHeader)
                {
                    Write(stream, new OpenApiResponse {Status = 431, Json = Error("header", "سرآیند درخواست بزرگ است.")});
                    return;
                }
            }

            // The header bytes up to headerEnd are decoded as ASCII, and lines[0] is the request
            // line. The empty strings produced by the final CR LF pair are skipped by the header
            // loop because they contain no colon.
            string[] lines = Encoding.ASCII.GetString(head.ToArray(), 0, headerEnd).Split(new string[] {"\r\n"}, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            // The request line needs at least a method, a target and an HTTP/1.x version. "GET /a
            // HTTP/1.1" passes, while "GET /a" gets 400.
            if (first.Length < 3 || !first[2].StartsWith("HTTP/1.", StringComparison.Ordinal))
            {
                Write(stream, new OpenApiResponse {Status = 400, Json = Error("bad_request", "درخواست HTTP نادرست است.")});
                return;
            }
            req.Method = first[0].ToUpperInvariant();

            string target = first[1];
            int q = target.IndexOf('?');
            // The path is unescaped only after the query is cut off at the first '?'. An encoded
            // %3F therefore stays part of the path.
            req.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
            if (q >= 0)
            {
                string[] pairs = target.Substring(q + 1).Split('&');
                foreach (string p in pairs)
                {
                    if (p.Length == 0)
                        continue;
                    int eq = p.IndexOf('=');
                    // '+' is turned into a space before unescaping, so a=b+c%2Bd gives key a and
                    // value "b c+d". A pair without '=' gets an empty value, and a repeated key
                    // keeps its last value.
                    string k = Uri.UnescapeDataString((eq < 0 ? p : p.Substring(0, eq)).Replace('+', ' '));
                    string v = eq < 0 ? "" : Uri.UnescapeDataString(p.Substring(eq + 1).Replace('+', ' '));
                    req.Query[k] = v;
                }
            }
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                // Only lines with a colon after the first character are kept. A repeated header
                // name keeps the last value given.
                if (colon > 0)
                    req.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }

            // بدنه — حجمش را پیش از خواندن میسنجیم تا حافظه منفجر نشود.
            int length = 0;
            string contentLength = req.H("Content-Length");
            if (contentLength.Length > 0)
            {
                // NumberStyles.None accepts digits only, so values such as " 5", "+5" or "5.0" are
                // refused with 400.
                if (!int.TryParse(contentLength, NumberStyles.None, CultureInfo.InvariantCulture, out length) || length < 0)
                {
                    Write(stream, new OpenApiResponse {Status = 400, Json = Error("bad_request", "Content-Length نادرست است.")});
                    return;
                }
            }
            // Any Transfer-Encoding is refused, even alongside Content-Length, because only a
            // fixed-length body is read.
            if (req.H("Transfer-Encoding").Length > 0)
            {
                Write(stream, new OpenApiResponse {Status = 411, Json = Error("length_required", "Content-Length لازم است.")});
                return;
            }
            if (length > MaxBody)
            {
                Write(stream, new OpenApiResponse {Status = 413, Json = Error("too_large", "بدنه\u200Cی درخواست بیش از ۱ مگابایت است.")});
                return;
            }
            byte[] body = new byte[length];
            // Body bytes already read together with the header are used first. Anything in
            // leftover beyond length is dropped, since the connection closes after the reply.
            int got = Math.Min(leftover.Length, length);
            Array.Copy(leftover, body, got);
            while (got < length)
            {
                int n = stream.Read(body, got, length - got);
                // A peer that closes before sending all length bytes gets no response.
                if (n <= 0)
                    return;
                got += n;
            }
            // The body is always decoded as UTF-8, whatever the request's Content-Type says. With
            // no Content-Length the body is an empty string.
            req.Body = Encoding.UTF8.GetString(body);

            OpenApiResponse res;
            try
            {
                res = this.handler(req);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "API عمومی " + req.Method + " " + req.Path);
                // After the exception is logged with the method and path, its message is also
                // placed in the 500 body returned to the client.
                res = new OpenApiResponse {Status = 500, Json = Error("server_error", "خطای سرور آی حساب: " + ex.Message)};
            }
            Write(stream, res);
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200:
                    return "OK";
                case 400:
                    return "Bad Request";
                case 401:
                    return "Unauthorized";
                case 402:
                    return "Payment Required";
                case 403:
                    return "Forbidden";
                case 404:
                    return "Not Found";
                case 405:
                    return "Method Not Allowed";
                case 409:
                    return "Conflict";
                case 411:
                    return "Length Required";
                case 413:
                    return "Payload Too Large";
                case 429:
                    return "Too Many Requests";
                case 431:
                    return "Request Header Fields Too Large";
                case 503:
                    return "Service Unavailable";
                default:
                    // Codes not listed get a generic phrase: 502 gives "Server Error" and 418
                    // gives "Status".
                    return status >= 500 ? "Server Error" : "Status";
            }
        }

        static void Write(Stream stream, OpenApiResponse response)
        {
            // A null Json sends an empty body. Content-Length is the UTF-8 byte count, not the
            // character count, so Persian text counts two bytes per letter.
            byte[] body = Encoding.UTF8.GetBytes(response.Json ?? "");
            StringBuilder head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Reason(response.Status)).Append("\r\n");
            head.Append("Content-Type: application/json; charset=utf-8\r\n");
            head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            head.Append("Connection: close\r\nCache-Control: no-store\r\nX-Content-Type-Options: nosniff\r\nServer: IHesab\r\n");
            // Handler headers are appended after the fixed ones and do not replace them. The whole
            // header block is encoded as ASCII, so non-ASCII characters in names or values go out
            // as '?'.
            foreach (System.Collections.Generic.KeyValuePair<string, string> h in response.Headers)
                head.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
            head.Append("\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
