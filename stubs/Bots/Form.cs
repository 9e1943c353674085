// The bot API stand-in's request fields: the query string, then a form, multipart or JSON body.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace BotApiStandIn
{
    /// <summary>
    /// Collects a request's fields in one dictionary: the query string first, then a multipart,
    /// JSON or URL-encoded body whose same-named fields overwrite it. Multipart parts that carry a
    /// filename go to files instead. A body of any other content type is ignored.
    /// </summary>
    internal static class Form
    {
        public static void Read(HttpListenerRequest request, byte[] body, Dictionary<string, string> fields, Dictionary<string, (string Name, byte[] Bytes)> files)
        {
            foreach (string key in request.QueryString.AllKeys)
                if (key != null) fields[key] = request.QueryString[key];
            string type = request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                Multipart(body, Regex.Match(type, "boundary=\"?([^\";]+)").Groups[1].Value, fields, files);
            else if (type.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                if (JsonNode.Parse(Encoding.UTF8.GetString(body)) is JsonObject json)
                    foreach (var pair in json) fields[pair.Key] = pair.Value is JsonValue ? pair.Value.ToString() : pair.Value?.ToJsonString();
            }
            else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                foreach (string part in Encoding.UTF8.GetString(body).Split('&'))
                {
                    int eq = part.IndexOf('=');
                    if (eq > 0) fields[WebUtility.UrlDecode(part.Substring(0, eq))] = WebUtility.UrlDecode(part.Substring(eq + 1));
                }
        }

        private static void Multipart(byte[] body, string boundary, Dictionary<string, string> fields, Dictionary<string, (string Name, byte[] Bytes)> files)
        {
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
            int at = IndexOf(body, marker, 0);
            while (at >= 0)
            {
                int start = at + marker.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int next = IndexOf(body, marker, start);
                if (next < 0) break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0 || headEnd > next) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int dataStart = headEnd + 4, dataEnd = next - 2;
                byte[] data = new byte[Math.Max(0, dataEnd - dataStart)];
                Buffer.BlockCopy(body, dataStart, data, 0, data.Length);
                string name = Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                Match file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (file.Success) files[name] = (file.Groups[1].Value, data);
                else fields[name] = Encoding.UTF8.GetString(data);
                at = next;
            }
        }

        private static int IndexOf(byte[] haystack, byte[] needle, int from)
        {
            for (int i = from; i <= haystack.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && haystack[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}
