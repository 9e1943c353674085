// The mail stand-in's IMAP side, over TLS from the first byte: CAPABILITY, LOGIN (any password is
// taken; the user name is the mailbox address), LIST/LSUB (INBOX only), SELECT/EXAMINE, SEARCH and
// UID SEARCH (ALL, SUBJECT), FETCH and UID FETCH (UID, FLAGS, RFC822.SIZE, BODY[], BODY[HEADER],
// BODY[HEADER.FIELDS (...)], RFC822), NOOP, CLOSE, LOGOUT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace MailStandIn
{
    /// <summary>
    /// Serves one connection. The constructor completes the TLS handshake, then Run splits each
    /// tagged line with Tokens, and Handle writes untagged replies and returns the tagged status.
    /// SEARCH and FETCH read store afresh and need selected.
    /// </summary>
    sealed class ImapSession
    {
        private readonly LineStream io;
        private readonly Store store;
        private string user;
        private bool selected;

        public ImapSession(Stream stream, Store store, X509Certificate2 certificate)
        {
            var tls = new SslStream(stream, false);
            tls.AuthenticateAsServer(certificate);
            io = new LineStream(tls);
            this.store = store;
        }

        public void Run()
        {
            io.Write("* OK [CAPABILITY IMAP4rev1] mail stand-in ready\r\n");
            string line;
            while ((line = io.ReadText()) != null)
            {
                List<string> words = Tokens(line);
                if (words.Count < 2) { io.Write("* BAD Missing command\r\n"); continue; }
                string tag = words[0], command = words[1].ToUpperInvariant();
                bool byUid = command == "UID" && words.Count > 2;
                if (byUid) { command = words[2].ToUpperInvariant(); words.RemoveAt(1); }
                List<string> args = words.Skip(2).ToList();
                string reply = Handle(command, args, byUid);
                if (reply == null) { io.Write("* BYE logging out\r\n" + tag + " OK LOGOUT completed\r\n"); return; }
                io.Write(tag + " " + reply + "\r\n");
            }
        }

        /// <summary>Writes the untagged replies and returns the tagged status (null for LOGOUT).</summary>
        private string Handle(string command, List<string> args, bool byUid)
        {
            switch (command)
            {
                case "CAPABILITY":
                    io.Write("* CAPABILITY IMAP4rev1 AUTH=PLAIN\r\n");
                    return "OK CAPABILITY completed";
                case "NOOP":
                    return "OK NOOP completed";
                case "LOGOUT":
                    return null;
                case "LOGIN":
                    if (args.Count != 2 || !args[0].Contains('@')) return "NO [AUTHENTICATIONFAILED] Invalid credentials";
                    user = args[0];
                    return "OK LOGIN completed";
            }
            if (user == null) return "BAD Log in first";
            switch (command)
            {
                case "LIST":
                case "LSUB":
                    // The pattern is ignored and INBOX is always listed, even for the empty
                    // pattern RFC 3501 uses to ask only for the hierarchy delimiter.
                    io.Write("* " + command + " (\\HasNoChildren) \"/\" \"INBOX\"\r\n");
                    return "OK " + command + " completed";
                case "SELECT":
                case "EXAMINE":
                    selected = args.Count == 1 && args[0].Equals("INBOX", StringComparison.OrdinalIgnoreCase);
                    if (!selected) return "NO Mailbox does not exist";
                    List<long> uids = store.Uids(user);
                    io.Write("* FLAGS (\\Seen)\r\n* " + uids.Count + " EXISTS\r\n* 0 RECENT\r\n* OK [UIDVALIDITY 1] UIDs valid\r\n* OK [UIDNEXT " + (uids.DefaultIfEmpty(0).Max() + 1) + "] Predicted next UID\r\n");
                    return "OK [" + (command == "EXAMINE" ? "READ-ONLY" : "READ-WRITE") + "] " + command + " completed";
                case "CLOSE":
                    selected = false;
                    return "OK CLOSE completed";
                case "SEARCH":
                    return selected ? Search(args, byUid) : "BAD No mailbox selected";
                case "FETCH":
                    return selected && args.Count >= 2 ? Fetch(args[0], string.Join(" ", args.Skip(1)), byUid) : "BAD No mailbox selected";
                default:
                    return "BAD Command not supported";
            }
        }

        private string Search(List<string> criteria, bool byUid)
        {
            List<long> uids = store.Uids(user);
            var found = new List<long>();
            for (int i = 0; i < uids.Count; i++)
            {
                byte[] message = store.Message(user, uids[i]);
                bool match = true;
                for (int c = 0; c < criteria.Count; c++)
                {
                    string key = criteria[c].ToUpperInvariant();
                    if (key == "CHARSET") { c++; continue; }
                    if (key == "ALL") continue;
                    if (key != "SUBJECT" || c + 1 >= criteria.Count) return "BAD Search key not supported";
                    match &= Store.Header(message, "Subject").IndexOf(criteria[++c], StringComparison.OrdinalIgnoreCase) >= 0;
                }
                if (match) found.Add(byUid ? uids[i] : i + 1);
            }
            io.Write("* SEARCH" + string.Concat(found.Select(n => " " + n)) + "\r\n");
            return "OK SEARCH completed";
        }

        private string Fetch(string set, string items, bool byUid)
        {
            List<long> uids = store.Uids(user);
            Match fields = Regex.Match(items, @"BODY(?:\.PEEK)?\[HEADER\.FIELDS \(([^)]*)\)\]", RegexOptions.IgnoreCase);
            bool whole = Regex.IsMatch(items, @"BODY(?:\.PEEK)?\[\]|RFC822(?![.\w])", RegexOptions.IgnoreCase);
            bool header = Regex.IsMatch(items, @"BODY(?:\.PEEK)?\[HEADER\]", RegexOptions.IgnoreCase);
            for (int i = 0; i < uids.Count; i++)
            {
                if (!InSet(set, byUid ? uids[i] : i + 1, byUid ? uids.Last() : uids.Count)) continue;
                byte[] message = store.Message(user, uids[i]);
                var reply = new MemoryStream();
                Action<string> text = s => { byte[] b = Encoding.UTF8.GetBytes(s); reply.Write(b, 0, b.Length); };
                Action<string, byte[]> literal = (name, bytes) => { text(" " + name + " {" + bytes.Length + "}\r\n"); reply.Write(bytes, 0, bytes.Length); };
                // Items not matched below, such as ENVELOPE, BODYSTRUCTURE or INTERNALDATE, are
                // left out without an error. Every message shows \Seen, and a BODY[] fetch without
                // PEEK changes no flag.
                text("* " + (i + 1) + " FETCH (UID " + uids[i]);
                if (Regex.IsMatch(items, @"\bFLAGS\b", RegexOptions.IgnoreCase)) text(" FLAGS (\\Seen)");
                if (Regex.IsMatch(items, @"RFC822\.SIZE", RegexOptions.IgnoreCase)) text(" RFC822.SIZE " + message.Length);
                if (fields.Success)
                {
                    string[] names = fields.Groups[1].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    literal("BODY[HEADER.FIELDS (" + string.Join(" ", names).ToUpperInvariant() + ")]", Encoding.UTF8.GetBytes(Store.HeaderFields(message, names)));
                }
                if (header) literal("BODY[HEADER]", Encoding.UTF8.GetBytes(Store.HeaderBlock(message) + "\r\n"));
                if (whole) literal("BODY[]", message);
                text(")\r\n");
                io.Stream.Write(reply.ToArray());
            }
            io.Stream.Flush();
            return "OK FETCH completed";
        }

        /// <summary>Whether a number is in a sequence set such as "1,4:6,9:*".</summary>
        private static bool InSet(string set, long n, long last)
        {
            foreach (string part in set.Split(','))
            {
                string[] ends = part.Split(':');
                long a = ends[0] == "*" ? last : long.Parse(ends[0]);
                long b = ends.Length > 1 ? (ends[1] == "*" ? last : long.Parse(ends[1])) : a;
                if (n >= Math.Min(a, b) && n <= Math.Max(a, b)) return true;
            }
            return false;
        }

        /// <summary>The command's words: atoms, quoted strings (unquoted) and parenthesized lists (kept whole).</summary>
        private static List<string> Tokens(string line)
        {
            // Literals ({n} then raw bytes) are not read, so a LOGIN that sends its password as a
            // literal fails, though IMAP allows it.
            var words = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (line[i] == ' ') { i++; continue; }
                var sb = new StringBuilder();
                if (line[i] == '"')
                {
                    for (i++; i < line.Length && line[i] != '"'; i++)
                        sb.Append(line[i] == '\\' && i + 1 < line.Length ? line[++i] : line[i]);
                    i++;
                }
                else
                {
                    int depth = 0;
                    for (; i < line.Length && (depth > 0 || line[i] != ' '); i++)
                    {
                        if (line[i] == '(' || line[i] == '[') depth++;
                        if (line[i] == ')' || line[i] == ']') depth--;
                        sb.Append(line[i]);
                    }
                }
                words.Add(sb.ToString());
            }
            return words;
        }
    }
}
