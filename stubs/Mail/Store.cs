// The mail stand-in's message store: one folder per mailbox address under DATADIR/mailboxes, each
// message kept as it arrived in "<uid>.eml", UIDs rising from 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MailStandIn
{
    sealed class Store
    {
        public readonly string DataDir;
        private readonly object gate = new object();

        public Store(string dataDir)
        {
            DataDir = dataDir;
            Directory.CreateDirectory(Path.Combine(DataDir, "mailboxes"));
        }

        private string Folder(string address)
        {
            string name = Regex.Replace((address ?? "").Trim().ToLowerInvariant(), @"[^a-z0-9@._+-]", "_");
            return Path.Combine(DataDir, "mailboxes", name);
        }

        public void Deliver(string address, byte[] message)
        {
            lock (gate)
            {
                string folder = Folder(address);
                Directory.CreateDirectory(folder);
                // The next UID is one above the highest .eml file left, so removing the newest
                // file lets its UID be given out again, which an IMAP server keeping to RFC 3501
                // never does while UIDVALIDITY stays the same.
                long uid = Uids(address).DefaultIfEmpty(0).Max() + 1;
                File.WriteAllBytes(Path.Combine(folder, uid + ".eml"), message);
            }
        }

        /// <summary>The mailbox's UIDs in rising order (their position is the message sequence number).</summary>
        public List<long> Uids(string address)
        {
            string folder = Folder(address);
            if (!Directory.Exists(folder)) return new List<long>();
            return Directory.GetFiles(folder, "*.eml")
                .Select(f => long.TryParse(Path.GetFileNameWithoutExtension(f), out long uid) ? uid : 0)
                .Where(uid => uid > 0).OrderBy(uid => uid).ToList();
        }

        public byte[] Message(string address, long uid)
        {
            string path = Path.Combine(Folder(address), uid + ".eml");
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        // ----------------------------------------------------------------- headers (RFC 5322, RFC 2047)

        /// <summary>The header block of a message, up to and without the empty line.</summary>
        public static string HeaderBlock(byte[] message)
        {
            string text = Encoding.UTF8.GetString(message);
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            return end < 0 ? text : text.Substring(0, end + 2);
        }

        /// <summary>The named header fields with their folded lines, each ending in CRLF, then an empty line.</summary>
        public static string HeaderFields(byte[] message, IEnumerable<string> names)
        {
            var wanted = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
            var sb = new StringBuilder();
            bool keep = false;
            foreach (string line in HeaderBlock(message).Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.Length == 0) continue;
                if (line[0] != ' ' && line[0] != '\t')
                {
                    int colon = line.IndexOf(':');
                    keep = colon > 0 && wanted.Contains(line.Substring(0, colon).Trim());
                }
                if (keep) sb.Append(line).Append("\r\n");
            }
            return sb.Append("\r\n").ToString();
        }

        /// <summary>One header's value, unfolded and with encoded words decoded.</summary>
        public static string Header(byte[] message, string name)
        {
            string fields = HeaderFields(message, new[] { name });
            int colon = fields.IndexOf(':');
            if (colon < 0) return "";
            string value = Regex.Replace(fields.Substring(colon + 1), @"\r\n[ \t]", " ").Trim();
            // Adjacent encoded words are joined without the space between them (RFC 2047, 6.2).
            value = Regex.Replace(value, @"(\?=)\s+(=\?)", "$1$2");
            return Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
            {
                try
                {
                    Encoding encoding = Encoding.GetEncoding(m.Groups[1].Value);
                    byte[] bytes = m.Groups[2].Value.ToUpperInvariant() == "B"
                        ? Convert.FromBase64String(m.Groups[3].Value)
                        : QDecode(m.Groups[3].Value);
                    return encoding.GetString(bytes);
                }
                catch (Exception) { return m.Value; }
            });
        }

        private static byte[] QDecode(string text)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '_') bytes.Add((byte)' ');
                else if (text[i] == '=' && i + 2 < text.Length) { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
                else bytes.Add((byte)text[i]);
            }
            return bytes.ToArray();
        }
    }
}
