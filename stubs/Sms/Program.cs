// Stand-in for the SMS services the program sends through, on 127.0.0.1. It keeps every message it
// takes (in memory and in DATADIR/sent.jsonl, read back on start) and answers:
//  - POST .../SMSWebServerService.asmx, the default centre's SOAP 1.1 service: SendSMS(username,
//    password, to, body, from) keeps the message and returns its id (a number of 7 or more digits);
//    "1" when the user name or password is empty, "2" when the recipient or text is.
//    COUNT_SENDSMS(username, password) returns how many messages that user has sent.
//  - the JSON API that stubs/Sms/connector.json describes for the connector templates:
//    POST /api/send {line, username, secret, mobile, text} -> {"status":"ok","messageId":"..."}
//    (HTTP 400 with {"status":"error","message":...} when mobile or text is missing) and
//    GET /api/credit?username=... -> {"status":"ok","sent":N}.
//  - GET /sent: every kept message, oldest first, as JSON.
// Usage: dotnet run --project stubs/Sms -- PORT DATADIR
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SmsStandIn
{
    internal static class Program
    {
        private const string Namespace = "http://vendorservice.example";
        private static readonly List<JsonObject> sent = new List<JsonObject>();
        private static string log;

        private static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SmsStandIn PORT DATADIR");
                return 2;
            }
            Directory.CreateDirectory(args[1]);
            log = Path.Combine(args[1], "sent.jsonl");
            if (File.Exists(log))
                foreach (string line in File.ReadAllLines(log).Where(l => l.Trim().Length > 0))
                    sent.Add(JsonNode.Parse(line).AsObject());

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/"); // HttpListener matches the Host header
            listener.Start();
            Console.WriteLine("SMS stand-in on http://127.0.0.1:" + port + "/ (" + sent.Count + " messages kept)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try { Answer(context); }
                catch (Exception ex) { Console.Error.WriteLine(ex.Message); context.Response.StatusCode = 500; }
                finally { try { context.Response.Close(); } catch (Exception) { } }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = request.Url.AbsolutePath.TrimEnd('/');
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);

            if (path.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
            {
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                Func<string, string> arg = name => (string)call.Element(XName.Get(name, Namespace)) ?? "";
                string result;
                if (call.Name.LocalName == "SendSMS")
                    result = arg("username").Length == 0 || arg("password").Length == 0 ? "1"
                        : arg("to").Length == 0 || arg("body").Length == 0 ? "2"
                        : Keep("web service", arg("username"), arg("from"), arg("to"), arg("body"));
                else if (call.Name.LocalName == "COUNT_SENDSMS")
                    result = Count(arg("username")).ToString();
                else { context.Response.StatusCode = 500; result = "unknown method " + call.Name.LocalName; }
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
                XNamespace ns = Namespace;
                var answer = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XElement(soap + "Body", new XElement(ns + (call.Name.LocalName + "Response"),
                        new XElement(ns + (call.Name.LocalName + "Result"), result)))));
                Write(context, "text/xml; charset=utf-8", answer.Declaration + answer.ToString(SaveOptions.DisableFormatting));
                return;
            }

            JsonObject fields = Fields(request, body);
            Func<string, string> field = name => fields[name]?.ToString() ?? "";
            if (path == "/api/send" && request.HttpMethod == "POST")
            {
                if (field("mobile").Length == 0 || field("text").Length == 0)
                {
                    context.Response.StatusCode = 400;
                    Write(context, "application/json; charset=utf-8", "{\"status\":\"error\",\"message\":\"mobile and text are required\"}");
                    return;
                }
                string id = Keep("api", field("username"), field("line"), field("mobile"), field("text"));
                Write(context, "application/json; charset=utf-8", new JsonObject { ["status"] = "ok", ["messageId"] = id }.ToJsonString());
            }
            else if (path == "/api/credit")
                Write(context, "application/json; charset=utf-8", new JsonObject { ["status"] = "ok", ["sent"] = Count(field("username")) }.ToJsonString());
            else if (path == "/sent")
                lock (sent) Write(context, "application/json; charset=utf-8", new JsonArray(sent.Select(m => (JsonNode)m.DeepClone()).ToArray()).ToJsonString());
            else
            {
                context.Response.StatusCode = 404;
                Write(context, "application/json; charset=utf-8", "{\"status\":\"error\",\"message\":\"not found\"}");
            }
        }

        /// <summary>The query string's fields, then those of a JSON or form body.</summary>
        private static JsonObject Fields(HttpListenerRequest request, string body)
        {
            var fields = new JsonObject();
            foreach (string key in request.QueryString.AllKeys.Where(k => k != null)) fields[key] = request.QueryString[key];
            if (body.TrimStart().StartsWith("{"))
                foreach (var pair in JsonNode.Parse(body).AsObject()) fields[pair.Key] = pair.Value?.ToString();
            else if (body.Length > 0)
                foreach (string part in body.Split('&'))
                {
                    int eq = part.IndexOf('=');
                    if (eq > 0) fields[WebUtility.UrlDecode(part.Substring(0, eq))] = WebUtility.UrlDecode(part.Substring(eq + 1));
                }
            return fields;
        }

        private static string Keep(string via, string user, string line, string to, string text)
        {
            lock (sent)
            {
                string id = (1000000 + sent.Count + 1).ToString();
                var message = new JsonObject { ["id"] = id, ["time"] = DateTime.Now.ToString("s"), ["via"] = via, ["username"] = user, ["line"] = line, ["to"] = to, ["text"] = text };
                sent.Add(message);
                File.AppendAllText(log, message.ToJsonString() + "\n");
                return id;
            }
        }

        private static int Count(string user)
        {
            lock (sent) return sent.Count(m => (string)m["username"] == user);
        }

        private static void Write(HttpListenerContext context, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
