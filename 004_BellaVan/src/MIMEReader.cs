using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BellaVan
{
    /// <summary>
    /// Reads the small MIME subset we need out of an email: the header block, RFC-2047
    /// =?charset?B|Q?...?= words, and walking a multipart tree to the first part
    /// that carries an attachment.
    /// </summary>
    internal static class MimeReader
    {
        /// <summary>
        /// Code page 28591 maps each byte 0-255 to the char with the same value, so bytes turn into
        /// a string and back without loss.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>Unfolds continuation lines and splits "Name: value" pairs. Duplicate names keep the first.</summary>
        public static Dictionary<string, string> Headers(string headerText)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Folded lines must be joined before splitting, or a continuation line would be read
            // as a header of its own.
            var unfolded = Regex.Replace(headerText ?? "", @"\r?\n[ \t]+", " ");
            foreach (string line in unfolded.Split(new[] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                // Lines with no colon, or with one at position 0, have no name and are skipped.
                if (colon <= 0) continue;
                string name = line.Substring(0, colon).Trim();
                if (!result.ContainsKey(name)) result[name] = line.Substring(colon + 1).Trim();
            }
            return result;
        }

        /// <summary>Decodes one or more =?charset?B|Q?...?= words back into .NET's string.</summary>
        public static string DecodeWords(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            // Whitespace between adjacent encoded words must be dropped (RFC 2047 §6.2).
            value = Regex.Replace(value, @"\?=\s+=\?", "?==?");
            return Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
            {
                // An unknown charset, bad base64 or bad hex makes this throw; the encoded word is
                // then left as it was.
                try
                {
                    var enc = Encoding.GetEncoding(m.Groups[1].Value);
                    byte[] raw;
                    if (m.Groups[2].Value.ToUpperInvariant() == "B")
                    {
                        raw = Convert.FromBase64String(m.Groups[3].Value);
                    }
                    else
                    {
                        // "Q" is MIME-quoted-printable: underscores are spaces and =XX is a byte.
                        string q = m.Groups[3].Value.Replace('_', ' ');
                        List<byte> bytes = new List<byte>();
                        for (int i = 0; i < q.Length; i++)
                        {
                            if (q[i] == '=' && i + 2 < q.Length)
                            {
                                bytes.Add(Convert.ToByte(q.Substring(i + 1, 2), 16));
                                // Skips the two hex digits just read, e.g. "=C3" gives the byte
                                // 0xC3.
                                i += 2;
                            }
                            else bytes.Add((byte)q[i]);
                        }
                        raw = bytes.ToArray();
                    }
                    return enc.GetString(raw);
                }
                catch (Exception) { return m.Value; }
            });
        }

        /// <summary>First attachment anywhere in the tree, read through a Latin-1 byte-preserving copy of the message.</summary>
        public static byte[] FirstAttachment(byte[] message)
        {
            return FindAttachment(Latin1.GetString(message));
        }

        private static byte[] FindAttachment(string entity)
        {
            // The blank line between headers and body is looked for as CRLF first, then as a bare
            // LF. With neither, the entity has no body and gives null.
            int split = entity.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            int skip = 4;
            if (split < 0) { split = entity.IndexOf("\n\n", StringComparison.Ordinal); skip = 2; }
            if (split < 0) return null;
            var headers = Headers(entity.Substring(0, split));
            string body = entity.Substring(split + skip);

            // A part with no Content-Type counts as text/plain.
            string type; headers.TryGetValue("Content-Type", out type); type = type ?? "text/plain";
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                var match = Regex.Match(type, @"boundary\s*=\s*(?:""([^""]+)""|([^;\s]+))", RegexOptions.IgnoreCase);
                if (!match.Success) return null;
                // Delimiter lines are "--" plus the boundary, e.g. "--abc" for boundary=abc.
                string boundary = "--" + (match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
                // The text before the first boundary is the preamble, not a part.
                foreach (string part in body.Split(new[] {boundary}, StringSplitOptions.None).Skip(1))
                {
                    if (part.StartsWith("--")) break; // closing delimiter
                    // Drops the line break left after the delimiter, so header parsing starts on
                    // the part's first header.
                    string trimmed = part.TrimStart('\r', '\n');
                    var found = FindAttachment(trimmed);
                    if (found != null) return found;
                }
                return null;
            }

            string disposition; headers.TryGetValue("Content-Disposition", out disposition);
            // A filename in the disposition, a name= in the type, or an "attachment" disposition
            // each count as an attachment.
            bool attached = (disposition ?? "").IndexOf("filename", StringComparison.OrdinalIgnoreCase) >= 0
                || type.IndexOf("name=", StringComparison.OrdinalIgnoreCase) >= 0
                || (disposition ?? "").StartsWith("attachment", StringComparison.OrdinalIgnoreCase);
            if (!attached) return null;

            string encoding; headers.TryGetValue("Content-Transfer-Encoding", out encoding);
            if ((encoding ?? "").Trim().Equals("base64", StringComparison.OrdinalIgnoreCase))
            {
                // Bodies arrive line-wrapped; keep only base64 characters before decoding.
                StringBuilder clean = new StringBuilder(body.Length);
                foreach (char c in body) if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/' || c == '=') clean.Append(c);
                return Convert.FromBase64String(clean.ToString());
            }
            // Any other transfer encoding gives the body's bytes as they are, undecoded.
            return Latin1.GetBytes(body);
        }
    }
}
