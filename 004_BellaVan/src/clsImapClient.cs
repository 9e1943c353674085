/*
 * Implements a small IMAP client over TLS on a blocking TcpClient. Connect opens the socket and
 * checks the greeting; each public command then goes through Command, which sends one tagged line
 * and gathers the untagged replies up to the matching tagged status. Command, ReadLine and
 * ReadBytes share one 64 KB receive buffer, tracked by the bufferStart and bufferEnd cursors, so
 * bytes read past a line end stay available for the next read. Calls must therefore run one at a
 * time, with Connect first. The token captured in Connect is checked before each command and each
 * socket read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace BellaVan
{
    /// <summary>
    /// Raised for a bad greeting, a tagged status other than OK, a closed connection, an invalid
    /// literal size or a message that cannot be found.
    /// </summary>
    internal sealed class ImapException : Exception
    {
        public ImapException(string message) : base(message) { }
    }

    internal sealed class ImapClient : IDisposable
    {
        /// <summary>
        /// Code page 28591 maps each byte to the char of the same value, so literal bytes turn into
        /// a string without loss.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private TcpClient tcp;
        private Stream stream;
        /// <summary>
        /// Bytes from bufferStart up to bufferEnd have been received but not yet consumed.
        /// </summary>
        private readonly byte[] buffer = new byte[65536];
        /// <summary>
        /// Pre-incremented for each command, giving tags A001, A002 and so on; past 999 the format
        /// just widens, as in A1000.
        /// </summary>
        private int tagNumber;
        private int bufferStart;
        private int bufferEnd;
        private CancellationToken token;

        /// <summary>
        /// Receives (bytes so far, total) while a literal larger than 256 KB is being read.
        /// </summary>
        public Action<long, long> LiteralProgress;

        public void Connect(string host, int port, CancellationToken cancel)
        {
            token = cancel;
            tcp = new TcpClient();
            // Polls the asynchronous connect every 250 ms, so both cancellation and the 25 second
            // deadline are noticed while waiting.
            IAsyncResult connecting = tcp.BeginConnect(host, port, null, null);
            DateTime deadline = DateTime.UtcNow.AddSeconds(25);
            while (!connecting.AsyncWaitHandle.WaitOne(250))
            {
                token.ThrowIfCancellationRequested();
                if (DateTime.UtcNow > deadline) throw new TimeoutException("اتصال به سرور خواندن ایمیل (" + host + ") برقرار نشد.");
            }
            tcp.EndConnect(connecting);
            tcp.ReceiveTimeout = 60000;
            tcp.SendTimeout = 60000;
            // The TLS handshake starts at once and the certificate is checked against host; the
            // greeting is read only after the handshake.
            SslStream tls = new SslStream(tcp.GetStream(), false);
            tls.AuthenticateAsClient(host);
            stream = tls;
            string greeting = ReadLine();
            // Only an OK or PREAUTH greeting is accepted; anything else, for example BYE, aborts
            // the connection attempt.
            if (!greeting.StartsWith("* OK", StringComparison.OrdinalIgnoreCase)
                && !greeting.StartsWith("* PREAUTH", StringComparison.OrdinalIgnoreCase))
                throw new ImapException("پاسخ نامعتبر سرور IMAP: " + greeting);
        }

        public void Login(string user, string password)
        {
            Command("LOGIN " + Quote(user) + " " + Quote(password));
        }

        public List<Mailbox> ListMailboxes()
        {
            List<Mailbox> boxes = new List<Mailbox>();
            // An empty reference with the pattern "*" lists mailboxes at every level.
            foreach (Untagged line in Command("LIST \"\" \"*\""))
            {
                //* LIST (\HasNoChildren) "/" "Drafts"  |  * LIST (...) "/" {5} Name
                Match m = Regex.Match(line.Text.ToString(), "^LIST \\(([^)]*)\\) (?:\"(?:[^\"\\\\]|\\\\.)*\"|NIL) (.+)$", RegexOptions.IgnoreCase);
                // Group 1 holds the flag list and group 2 everything after the delimiter, which
                // may be quoted or NIL; lines that are not LIST replies are skipped.
                if (!m.Success) continue;
                string name = m.Groups[2].Value.Trim();
                // A name sent as a literal such as {5} has its bytes in Literals, so it is rebuilt
                // as a quoted string; names that arrived quoted keep their quotes.
                if (name.StartsWith("{") && line.Literals.Count > 0) name = Quote(Latin1.GetString(line.Literals[0]));
                boxes.Add(new Mailbox { Flags = m.Groups[1].Value, Name = name });
            }
            return boxes;
        }

        public void Examine(string mailbox)
        {
            // Opens the mailbox read-only; a name that is already quoted, as ListMailboxes returns
            // it, is sent unchanged.
            Command("EXAMINE " + (mailbox.StartsWith("\"") ? mailbox : Quote(mailbox)));
        }

        public List<long> UidSearchSubject(string text)
        {
            List<long> uids = new List<long>();
            foreach (Untagged line in Command("UID SEARCH SUBJECT " + Quote(text)))
            {
                string t = line.Text.ToString();
                if (!t.StartsWith("SEARCH", StringComparison.OrdinalIgnoreCase)) continue;
                // Skips the six letters of "SEARCH" and parses each token, so "SEARCH 12 40"
                // yields 12 and 40, and a bare "SEARCH" yields nothing.
                foreach (string part in t.Substring(6).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    long uid;
                    if (long.TryParse(part, out uid)) uids.Add(uid);
                }
            }
            return uids;
        }

        public Dictionary<long, string> FetchHeaders(IEnumerable<long> uids, params string[] fields)
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            List<long> all = new List<long>(uids);
            // UIDs go out in batches of at most 200, so 450 UIDs make three commands of 200, 200
            // and 50.
            for (int i = 0; i < all.Count; i += 200)
            {
                string set = string.Join(",", new List<long>(all).GetRange(i, Math.Min(200, all.Count - i)));
                // BODY.PEEK leaves the \Seen flag unchanged; fields are joined with spaces, so
                // ("Subject", "Date") gives (Subject Date).
                foreach (Untagged line in Command("UID FETCH " + set + " (UID BODY.PEEK[HEADER.FIELDS (" + string.Join(" ", fields) + ")])"))
                {
                    Match m = Regex.Match(line.Text.ToString(), "\\bUID (\\d+)", RegexOptions.IgnoreCase);
                    // The header block is the first literal of the reply and is keyed by the UID
                    // in the reply text; a repeated UID overwrites the earlier entry.
                    if (m.Success && line.Literals.Count > 0) result[long.Parse(m.Groups[1].Value)] = Encoding.UTF8.GetString(line.Literals[0]);
                }
            }
            return result;
        }

        public byte[] FetchMessage(long uid)
        {
            foreach (Untagged line in Command("UID FETCH " + uid + " (UID BODY.PEEK[])"))
            {
                if (line.Literals.Count == 0) continue;
                if (!Regex.IsMatch(line.Text.ToString(), "\\bFETCH\\b", RegexOptions.IgnoreCase)) continue;
                // From the first FETCH reply that carries any literal, the longest literal is
                // returned as the raw message.
                return line.Literals.OrderByDescending(l => l.Length).First();
            }
            // Reached when the tagged OK arrives with no FETCH literal, for example when the UID
            // no longer exists.
            throw new ImapException("نامه در صندوق ایمیل پیدا نشد (شاید حذف شده باشد).");
        }

        public void Logout()
        {
            // Errors are ignored, so a broken connection does not stop the caller from moving on
            // to Dispose.
            try { Command("LOGOUT"); } catch { }
        }

        public void Dispose()
        {
            // Each close has its own try, so a failure while disposing the stream still lets the
            // socket close.
            try { if (stream != null) stream.Dispose(); } catch { }
            try { if (tcp != null) tcp.Close(); } catch { }
        }

        private static string Quote(string s)
        {
            // Null becomes an empty quoted string; a"b\c becomes "a\"b\\c".
            return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Every untagged "* " line starts a new reply. A line ending in {n} is followed by exactly
        /// n raw bytes, which are read as a literal, and the next line continues the same reply. A
        /// tagged status other than OK is thrown as an ImapException.
        /// </summary>
        private List<Untagged> Command(string command)
        {
            token.ThrowIfCancellationRequested();
            string tag = "A" + (++tagNumber).ToString("000");
            byte[] ciphertext = Encoding.UTF8.GetBytes(tag + " " + command + "\r\n");
            stream.Write(ciphertext, 0, ciphertext.Length);
            stream.Flush();

            List<Untagged> replies = new List<Untagged>();
            Untagged current = null;
            while (true)
            {
                string line = ReadLine();
                // Only this command's own tag ends the loop, and NO or BAD text becomes the
                // exception message.
                if (line.StartsWith(tag + " ", StringComparison.Ordinal))
                {
                    string status = line.Substring(tag.Length + 1);
                    if (!status.StartsWith("OK", StringComparison.OrdinalIgnoreCase)) throw new ImapException(status);
                    return replies;
                }
                if (line.StartsWith("* ", StringComparison.Ordinal))
                {
                    current = new Untagged();
                    replies.Add(current);
                    line = line.Substring(2);
                }
                else if (line.StartsWith("+", StringComparison.Ordinal))
                {
                    // Continuation requests are skipped, since every command here is sent as a
                    // single line.
                    continue;
                }
                // Any text that arrives before the first untagged reply is dropped.
                if (current == null) continue;
                while (true)
                {
                    current.Text.Append(line);
                    // The literal marker must end the line: "* 1 FETCH (BODY[] {2048}" means 2048
                    // bytes follow the CRLF.
                    Match literal = Regex.Match(line, "\\{(\\d+)\\}$");
                    if (!literal.Success) break;
                    long length = long.Parse(literal.Groups[1].Value);
                    current.Literals.Add(ReadBytes(length));
                    line = ReadLine();
                }
            }
        }

        private bool Fill()
        {
            token.ThrowIfCancellationRequested();
            // Once every buffered byte has been consumed, the cursors rewind so the read can use
            // the whole buffer.
            if (bufferStart > 0 && bufferStart == bufferEnd) bufferStart = bufferEnd = 0;
            // Blocks until data arrives or ReceiveTimeout expires; a zero-byte read means the
            // server closed the connection.
            int read = stream.Read(buffer, bufferEnd, buffer.Length - bufferEnd);
            if (read <= 0) throw new ImapException("اتصال سرور IMAP قطع شد.");
            bufferEnd += read;
            return true;
        }

        /// <summary>
        /// Collects bytes up to the next LF across as many fills as needed, so a line may be longer
        /// than the buffer, then decodes the line as UTF-8.
        /// </summary>
        private string ReadLine()
        {
            MemoryStream line = new MemoryStream();
            int crlf;
            while (true)
            {
                if (bufferStart == bufferEnd)
                {
                    bufferStart = bufferEnd = 0;
                    Fill();
                }
                crlf = Array.IndexOf(buffer, (byte)10, bufferStart, bufferEnd - bufferStart);
                if (crlf >= 0) break;
                // No LF yet, so the partial line is kept and the buffer is emptied before the next
                // fill.
                line.Write(buffer, bufferStart, bufferEnd - bufferStart);
                bufferStart = bufferEnd = 0;
            }
            line.Write(buffer, bufferStart, crlf - bufferStart);
            // Bytes after the LF stay buffered for the next ReadLine or ReadBytes.
            bufferStart = crlf + 1;
            string text = Encoding.UTF8.GetString(line.ToArray());
            return text.EndsWith("\r") ? text.Substring(0, text.Length - 1) : text;
        }

        private byte[] ReadBytes(long length)
        {
            // A length above int.MaxValue cannot fit in a byte array, so it is rejected along with
            // negative values.
            if (length < 0 || length > int.MaxValue) throw new ImapException("اندازه داده دریافتی از سرور IMAP نامعتبر است.");
            // The array starts at no more than 64 KB and doubles, capped at length; with 64 KB
            // chunks, a 200 KB literal grows from 64 KB to 128 KB and then to 200 KB.
            byte[] data = new byte[Math.Min(length, buffer.Length)];
            long got = 0;
            DateTime lastNotice = DateTime.MinValue;
            while (got < length)
            {
                if (bufferStart == bufferEnd)
                {
                    bufferStart = bufferEnd = 0;
                    Fill();
                }
                // Copies no more than the bytes the literal still needs, leaving anything after it
                // buffered for ReadLine.
                int chunk = (int)Math.Min(length - got, bufferEnd - bufferStart);
                if (got + chunk > data.Length)
                    Array.Resize(ref data, (int)Math.Min(length, Math.Max(got + chunk, (long)data.Length * 2)));
                Buffer.BlockCopy(buffer, bufferStart, data, (int)got, chunk);
                bufferStart += chunk;
                got += chunk;
                // lastNotice starts at MinValue, so the first chunk reports; after that, reports
                // come at most once every 200 ms.
                if (LiteralProgress != null && length > 256 * 1024 && (DateTime.UtcNow - lastNotice).TotalMilliseconds > 200)
                {
                    lastNotice = DateTime.UtcNow;
                    LiteralProgress(got, length);
                }
            }
            return data;
        }

        internal sealed class Untagged
        {
            /// <summary>
            /// Holds all lines of one reply joined together, without CRLFs or literal bytes.
            /// </summary>
            public StringBuilder Text = new StringBuilder();
            /// <summary>
            /// Holds the raw bytes of each {n} literal, in the order they arrived.
            /// </summary>
            public List<byte[]> Literals = new List<byte[]>();
        }

        internal sealed class Mailbox
        {
            /// <summary>
            /// Holds the name as it is sent on the wire, quoted.
            /// </summary>
            public string Name;
            public string Flags;
        }
    }
}
