// Stand-in for a mail provider: SMTP (STARTTLS offered, any login accepted) delivers each message into
// the recipient's mailbox under DATADIR, and IMAP (TLS from the first byte, as the program's
// clsImapClient speaks it) serves those mailboxes back. The TLS certificate is made for "localhost"
// on first start and kept as DATADIR/cert.pem (the caller adds it to Mono's trusted roots).
// Usage: dotnet run --project stubs/Mail -- SMTPPORT IMAPPORT DATADIR
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace MailStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out int smtpPort) || !int.TryParse(args[1], out int imapPort))
            {
                Console.Error.WriteLine("usage: MailStandIn SMTPPORT IMAPPORT DATADIR");
                return 2;
            }
            var store = new Store(Path.GetFullPath(args[2]));
            X509Certificate2 certificate = Certificate(store.DataDir);
            Listen(smtpPort, stream => new SmtpSession(stream, store, certificate).Run());
            Listen(imapPort, stream => new ImapSession(stream, store, certificate).Run());
            Console.WriteLine("mail stand-in: SMTP on 127.0.0.1:" + smtpPort + ", IMAP over TLS on 127.0.0.1:" + imapPort + ", mailboxes in " + store.DataDir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void Listen(int port, Action<Stream> session)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() =>
                    {
                        try { using (client) session(client.GetStream()); }
                        catch (Exception ex) { Console.Error.WriteLine(port + ": " + ex.GetBaseException().Message); }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>The kept certificate, or a new self-signed one for localhost (and 127.0.0.1).</summary>
        private static X509Certificate2 Certificate(string dir)
        {
            string certPath = Path.Combine(dir, "cert.pem"), keyPath = Path.Combine(dir, "key.pem");
            if (!File.Exists(certPath) || !File.Exists(keyPath))
            {
                using RSA key = RSA.Create(2048);
                var request = new CertificateRequest("CN=localhost, O=BellaVan mail stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                File.WriteAllText(keyPath, key.ExportPkcs8PrivateKeyPem());
                File.WriteAllText(certPath, made.ExportCertificatePem());
            }
            using X509Certificate2 pem = X509Certificate2.CreateFromPemFile(certPath, keyPath);
            // SslStream on Linux wants the key in a PKCS#12 form rather than an ephemeral one.
            return X509CertificateLoader.LoadPkcs12(pem.Export(X509ContentType.Pkcs12), null);
        }
    }

    /// <summary>Reads CRLF lines and raw bytes from a stream that may be swapped for a TLS one.</summary>
    sealed class LineStream
    {
        public Stream Stream;
        private readonly byte[] buffer = new byte[65536];
        private int start, end;

        public LineStream(Stream stream) { Stream = stream; }

        /// <summary>One line without its CR LF, as bytes; null when the peer closed.</summary>
        public byte[] ReadLine()
        {
            var line = new MemoryStream();
            while (true)
            {
                if (start == end)
                {
                    start = 0;
                    end = Stream.Read(buffer, 0, buffer.Length);
                    if (end <= 0) { end = 0; return line.Length > 0 ? line.ToArray() : null; }
                }
                int lf = Array.IndexOf(buffer, (byte)'\n', start, end - start);
                if (lf < 0) { line.Write(buffer, start, end - start); start = end; continue; }
                line.Write(buffer, start, lf - start);
                start = lf + 1;
                byte[] bytes = line.ToArray();
                return bytes.Length > 0 && bytes[^1] == '\r' ? bytes[..^1] : bytes;
            }
        }

        public string ReadText()
        {
            byte[] line = ReadLine();
            return line == null ? null : System.Text.Encoding.UTF8.GetString(line);
        }

        public void Write(string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            Stream.Write(bytes, 0, bytes.Length);
            Stream.Flush();
        }
    }
}
