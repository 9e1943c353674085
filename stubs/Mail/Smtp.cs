// The mail stand-in's SMTP side: EHLO, STARTTLS, AUTH LOGIN/PLAIN (any user name and password are
// taken), MAIL, RCPT, DATA, RSET, NOOP, QUIT. Each message goes into every recipient's mailbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace MailStandIn
{
    /// <summary>
    /// A session needs no EHLO, AUTH or STARTTLS before MAIL, RCPT and DATA, takes any sender and
    /// any recipient containing "@", and Store.Deliver then makes that mailbox; a provider's
    /// submission server checks the login and refuses unknown mailboxes.
    /// </summary>
    sealed class SmtpSession
    {
        private readonly LineStream io;
        private readonly Store store;
        private readonly X509Certificate2 certificate;
        private bool secure;
        private string from;
        private readonly List<string> recipients = new List<string>();

        public SmtpSession(Stream stream, Store store, X509Certificate2 certificate)
        {
            io = new LineStream(stream);
            this.store = store;
            this.certificate = certificate;
        }

        public void Run()
        {
            io.Write("220 localhost ESMTP mail stand-in\r\n");
            string line;
            while ((line = io.ReadText()) != null)
            {
                string verb = line.Split(' ')[0].ToUpperInvariant();
                string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
                switch (verb)
                {
                    case "EHLO":
                        // SIZE is announced here, but ReadData takes a message of any length into
                        // memory, where a server keeping to RFC 1870 refuses a message over the
                        // announced size.
                        io.Write("250-localhost\r\n250-8BITMIME\r\n250-SIZE 104857600\r\n" + (secure ? "" : "250-STARTTLS\r\n") + "250 AUTH LOGIN PLAIN\r\n");
                        break;
                    case "HELO":
                        io.Write("250 localhost\r\n");
                        break;
                    case "STARTTLS":
                        io.Write("220 Ready to start TLS\r\n");
                        var tls = new SslStream(io.Stream, false);
                        // Mono's SmtpClient asks STARTTLS for TLS 1.0 alone, so the older versions are offered too (with
                        // stubs/Mail/openssl.cnf as OPENSSL_CONF, since OpenSSL's default security level refuses them).
#pragma warning disable SYSLIB0039
                        tls.AuthenticateAsServer(new SslServerAuthenticationOptions { ServerCertificate = certificate, EnabledSslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13 });
#pragma warning restore SYSLIB0039
                        io.Stream = tls;
                        secure = true;
                        Reset();
                        break;
                    case "AUTH":
                        Auth(rest);
                        break;
                    case "MAIL":
                        from = Address(rest);
                        recipients.Clear();
                        io.Write("250 OK\r\n");
                        break;
                    case "RCPT":
                        string to = Address(rest);
                        if (from == null) { io.Write("503 MAIL first\r\n"); break; }
                        if (!to.Contains('@')) { io.Write("550 No such recipient\r\n"); break; }
                        recipients.Add(to);
                        io.Write("250 OK\r\n");
                        break;
                    case "DATA":
                        if (recipients.Count == 0) { io.Write("503 RCPT first\r\n"); break; }
                        io.Write("354 End data with <CR><LF>.<CR><LF>\r\n");
                        byte[] message = ReadData();
                        if (message == null) return;
                        foreach (string r in recipients) store.Deliver(r, message);
                        Console.WriteLine("SMTP: " + message.Length + " bytes from " + from + " to " + string.Join(", ", recipients));
                        io.Write("250 OK queued\r\n");
                        Reset();
                        break;
                    case "RSET":
                        Reset();
                        io.Write("250 OK\r\n");
                        break;
                    case "NOOP":
                        io.Write("250 OK\r\n");
                        break;
                    case "QUIT":
                        io.Write("221 Bye\r\n");
                        return;
                    default:
                        io.Write("502 Command not implemented\r\n");
                        break;
                }
            }
        }

        private void Reset()
        {
            from = null;
            recipients.Clear();
        }

        /// <summary>AUTH LOGIN asks for the user name and password in turn; AUTH PLAIN takes them at once.</summary>
        private void Auth(string rest)
        {
            string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string mechanism = parts.Length > 0 ? parts[0].ToUpperInvariant() : "";
            if (mechanism == "LOGIN")
            {
                if (parts.Length < 2) { io.Write("334 VXNlcm5hbWU6\r\n"); if (io.ReadLine() == null) return; }
                io.Write("334 UGFzc3dvcmQ6\r\n");
                if (io.ReadLine() == null) return;
                io.Write("235 Authentication successful\r\n");
            }
            else if (mechanism == "PLAIN")
            {
                if (parts.Length < 2) { io.Write("334 \r\n"); if (io.ReadLine() == null) return; }
                io.Write("235 Authentication successful\r\n");
            }
            else io.Write("504 Unrecognized authentication type\r\n");
        }

        private static string Address(string argument)
        {
            Match m = Regex.Match(argument, "<([^>]*)>");
            return (m.Success ? m.Groups[1].Value : argument.Substring(argument.IndexOf(':') + 1)).Trim();
        }

        /// <summary>The message up to the line holding one dot, with the leading dot of each stuffed line removed.</summary>
        private byte[] ReadData()
        {
            var message = new MemoryStream();
            while (true)
            {
                byte[] line = io.ReadLine();
                if (line == null) return null;
                if (line.Length == 1 && line[0] == '.') return message.ToArray();
                int skip = line.Length > 0 && line[0] == '.' ? 1 : 0;
                message.Write(line, skip, line.Length - skip);
                message.Write(new byte[] { 13, 10 }, 0, 2);
            }
        }
    }
}
