// Stand-in for the offline AI provider: the OpenAI-compatible chat service (Ollama's /v1) and the
// speech-to-text service, on 127.0.0.1, each port answering every path. There is no language model:
// each answer is built from the request, in the provider's format.
//  - GET /v1/models and /api/tags name two models, "stand-in" (chat) and "stand-in-whisper" (speech to
//    text); any model a request names is answered under that name.
//  - POST /v1/chat/completions: the reply is the last user message's text. When the request asks for a
//    JSON object (response_format json_object), a message that is itself a JSON object comes back as
//    it is (so a command typed as JSON runs as the model's command), and any other text comes back as
//    {"heard": text, "action": "unknown"}. Token counts are the words of the messages and of the reply.
//  - POST /v1/audio/transcriptions: {"text": ""} (nothing is recognised) with the audio's byte count.
// Usage: dotnet run --project stubs/Ai -- PORT [PORT...]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace AiStandIn
{
    internal static class Program
    {
        private static readonly string[] Models = { "stand-in", "stand-in-whisper" };
        private static int turns;
        /// <summary>JSON written with Persian and other text as it is, not as \u escapes.</summary>
        private static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static int Main(string[] args)
        {
            if (args.Length == 0 || !args.All(a => int.TryParse(a, out _)))
            {
                Console.Error.WriteLine("usage: AiStandIn PORT [PORT...]");
                return 2;
            }
            var listener = new HttpListener();
            // Both names, since HttpListener matches the Host header and the offline card says "localhost".
            foreach (string port in args) { listener.Prefixes.Add("http://127.0.0.1:" + port + "/"); listener.Prefixes.Add("http://localhost:" + port + "/"); }
            listener.Start();
            Console.WriteLine("AI stand-in on " + string.Join(", ", listener.Prefixes));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Answer(context); }
                    catch (Exception ex) { Console.Error.WriteLine(ex.Message); Reply(context, 400, Error(ex.Message)); }
                    finally { try { context.Response.Close(); } catch (Exception) { } }
                });
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            byte[] body;
            using (var ms = new MemoryStream()) { context.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            Console.WriteLine(context.Request.HttpMethod + " " + path + " (" + body.Length + " bytes)");
            if (path.EndsWith("/models"))
                Reply(context, 200, new JsonObject { ["object"] = "list", ["data"] = new JsonArray(Models.Select(m => (JsonNode)new JsonObject { ["id"] = m, ["object"] = "model", ["owned_by"] = "stand-in" }).ToArray()) });
            else if (path == "/api/tags")
                Reply(context, 200, new JsonObject { ["models"] = new JsonArray(Models.Select(m => (JsonNode)new JsonObject { ["name"] = m, ["model"] = m }).ToArray()) });
            else if (path.EndsWith("/chat/completions") && context.Request.HttpMethod == "POST")
                Reply(context, 200, Chat(JsonNode.Parse(Encoding.UTF8.GetString(body)).AsObject()));
            else if (path.EndsWith("/audio/transcriptions") && context.Request.HttpMethod == "POST")
                Reply(context, 200, new JsonObject { ["text"] = "", ["audio_bytes"] = body.Length });
            else
                Reply(context, 404, Error("no such path: " + path));
        }

        private static JsonObject Chat(JsonObject request)
        {
            JsonArray messages = request["messages"] as JsonArray ?? new JsonArray();
            string said = messages.OfType<JsonObject>().Where(m => (string)m["role"] == "user").Select(Text).LastOrDefault() ?? "";
            bool json = (string)request["response_format"]?["type"] == "json_object";
            string reply = said;
            if (json)
            {
                JsonObject command = null;
                try { command = JsonNode.Parse(said) as JsonObject; } catch (JsonException) { }
                reply = (command ?? new JsonObject { ["heard"] = said, ["action"] = "unknown" }).ToJsonString(Relaxed);
            }
            int prompt = messages.OfType<JsonObject>().Sum(m => Words(Text(m))), completion = Words(reply);
            return new JsonObject
            {
                ["id"] = "chatcmpl-standin-" + Interlocked.Increment(ref turns),
                ["object"] = "chat.completion",
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["model"] = (string)request["model"] ?? Models[0],
                ["choices"] = new JsonArray(new JsonObject
                {
                    ["index"] = 0,
                    ["message"] = new JsonObject { ["role"] = "assistant", ["content"] = reply },
                    ["finish_reason"] = "stop"
                }),
                ["usage"] = new JsonObject { ["prompt_tokens"] = prompt, ["completion_tokens"] = completion, ["total_tokens"] = prompt + completion }
            };
        }

        /// <summary>A message's text: its content string, or the text parts of a content list.</summary>
        private static string Text(JsonObject message)
        {
            JsonNode content = message["content"];
            if (content is JsonArray parts)
                return string.Join("\n", parts.OfType<JsonObject>().Where(p => (string)p["type"] == "text").Select(p => (string)p["text"]));
            return content is JsonValue ? (string)content : "";
        }

        private static int Words(string text)
        {
            return (text ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        private static JsonObject Error(string message)
        {
            return new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["type"] = "invalid_request_error" } };
        }

        private static void Reply(HttpListenerContext context, int status, JsonObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToJsonString(Relaxed));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
