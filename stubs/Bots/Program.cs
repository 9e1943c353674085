// Stand-in for a messenger bot API in the form Telegram and Bale share, on 127.0.0.1: POST or GET
// /bot<token>/<method> with form, multipart or JSON fields, and GET /file/bot<token>/<file_path>.
// Each token is its own bot (id = the digits before the colon; a token not shaped "digits:letters"
// gets 401). It answers the methods the program calls: getMe, getUpdates, sendMessage, sendPhoto,
// sendDocument, sendVoice, sendAudio, editMessageText, answerCallbackQuery, sendChatAction and getFile;
// a send to a chat that no update came from gets 400 "chat not found", as the real servers answer.
// What the program sends is kept, with its files; what a user or test puts in is handed back:
//   POST /bot<token>/standin/update  an update as JSON (update_id, message_id and date are filled in)
//   POST /bot<token>/standin/file?name=...  raw bytes, answered with a file_id for an update's photo or document
//   GET  /bot<token>/standin/sent  every kept send: method, chat_id, text or caption, file name and size
// Usage: dotnet run --project stubs/Bots -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace BotApiStandIn
{
    /// <summary>
    /// Each bot keeps, under a lock on itself, the updates put in, the sends kept, files by id and
    /// the chats that updates named; Put pulses waiting getUpdates calls, and sends go only to
    /// chats in Chats.
    /// </summary>
    internal sealed class Bot
    {
        public readonly List<JsonObject> Updates = new List<JsonObject>();
        public readonly List<JsonObject> Sent = new List<JsonObject>();
        public readonly Dictionary<string, (string Name, byte[] Bytes)> Files = new Dictionary<string, (string, byte[])>();
        public readonly HashSet<long> Chats = new HashSet<long>();
        public long NextUpdate = 1, NextMessage = 1;
    }

    internal static class Program
    {
        private static readonly Dictionary<string, Bot> bots = new Dictionary<string, Bot>();

        private static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: BotApiStandIn PORT");
                return 2;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/"); // HttpListener matches the Host header
            listener.Start();
            Console.WriteLine("bot API stand-in on http://127.0.0.1:" + port + "/bot<token>/<method>");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Answer(context); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); Reply(context, 500, Error(500, "Internal Server Error")); }
                    finally { try { context.Response.Close(); } catch (Exception) { } }
                });
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Match m = Regex.Match(path, "^/(file/)?bot([^/]+)/(.+)$");
            if (!m.Success) { Reply(context, 404, Error(404, "Not Found")); return; }
            string token = m.Groups[2].Value;
            Match shape = Regex.Match(token, @"^(\d+):[A-Za-z0-9_-]+$");
            if (!shape.Success) { Reply(context, 401, Error(401, "Unauthorized")); return; }
            Bot bot;
            lock (bots) if (!bots.TryGetValue(token, out bot)) bots[token] = bot = new Bot();

            byte[] body;
            using (var ms = new MemoryStream()) { context.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string method = m.Groups[3].Value;
            Console.WriteLine(context.Request.HttpMethod + " " + (m.Groups[1].Success ? "file " : "") + method);
            if (m.Groups[1].Success)
            {
                (string Name, byte[] Bytes) file;
                lock (bot) if (!bot.Files.TryGetValue(method.Substring(method.LastIndexOf('/') + 1), out file)) file = (null, null);
                if (file.Bytes == null) { Reply(context, 404, Error(404, "Not Found")); return; }
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(file.Bytes, 0, file.Bytes.Length);
                return;
            }

            var fields = new Dictionary<string, string>();
            var files = new Dictionary<string, (string Name, byte[] Bytes)>();
            Form.Read(context.Request, body, fields, files);
            Func<string, string> f = name => fields.TryGetValue(name, out string v) ? v : "";
            long.TryParse(f("chat_id"), out long chat);
            JsonNode result;
            lock (bot)
            {
                switch (method)
                {
                    case "standin/update":
                        result = Put(bot, JsonNode.Parse(Encoding.UTF8.GetString(body)).AsObject());
                        break;
                    case "standin/file":
                        result = new JsonObject { ["file_id"] = Keep(bot, f("name"), body) };
                        break;
                    case "standin/sent":
                        result = new JsonArray(bot.Sent.Select(s => s.DeepClone()).ToArray());
                        break;
                    case "getMe":
                        long id = long.Parse(shape.Groups[1].Value);
                        result = new JsonObject { ["id"] = id, ["is_bot"] = true, ["first_name"] = "Stand-in bot " + id, ["username"] = "standin" + id + "_bot" };
                        break;
                    case "getUpdates":
                        long.TryParse(f("offset"), out long offset);
                        int limit = int.TryParse(f("limit"), out int l) && l > 0 ? Math.Min(l, 100) : 100;
                        int.TryParse(f("timeout"), out int wait);
                        DateTime until = DateTime.UtcNow.AddSeconds(Math.Min(wait, 50));
                        // An offset of zero or below removes nothing here, whereas Telegram counts
                        // a negative offset back from the end of the queue.
                        if (offset > 0) bot.Updates.RemoveAll(u => (long)u["update_id"] < offset);
                        while (bot.Updates.Count == 0 && DateTime.UtcNow < until) Monitor.Wait(bot, 500);
                        result = new JsonArray(bot.Updates.Take(limit).Select(u => u.DeepClone()).ToArray());
                        break;
                    case "sendMessage":
                    case "editMessageText":
                    case "sendPhoto":
                    case "sendDocument":
                    case "sendVoice":
                    case "sendAudio":
                        if (!bot.Chats.Contains(chat)) { Reply(context, 400, Error(400, "Bad Request: chat not found")); return; }
                        result = Send(bot, method, chat, fields, files);
                        break;
                    // Both answer true without checking the chat or the callback query id, whereas
                    // Telegram refuses an unknown one.
                    case "answerCallbackQuery":
                    case "sendChatAction":
                        result = true;
                        break;
                    case "getFile":
                        if (!bot.Files.TryGetValue(f("file_id"), out var kept)) { Reply(context, 400, Error(400, "Bad Request: invalid file_id")); return; }
                        // Here file_unique_id repeats file_id, whereas Telegram gives a separate
                        // id that cannot be used to download the file.
                        result = new JsonObject { ["file_id"] = f("file_id"), ["file_unique_id"] = f("file_id"), ["file_size"] = kept.Bytes.Length, ["file_path"] = "files/" + f("file_id") };
                        break;
                    default:
                        Reply(context, 404, Error(404, "Not Found: method not found"));
                        return;
                }
            }
            Reply(context, 200, new JsonObject { ["ok"] = true, ["result"] = result });
        }

        /// <summary>An update put in by a user or test, numbered in turn; its chat may then be written to.</summary>
        private static JsonObject Put(Bot bot, JsonObject update)
        {
            update["update_id"] = bot.NextUpdate++;
            JsonObject message = update["message"] as JsonObject ?? (update["callback_query"] as JsonObject)?["message"] as JsonObject;
            if (message != null)
            {
                message["message_id"] ??= bot.NextMessage++;
                message["date"] ??= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                if (message["chat"]?["id"] is JsonNode chat) bot.Chats.Add((long)chat);
            }
            if (update["callback_query"] is JsonObject callback) callback["id"] ??= "cb" + update["update_id"];
            bot.Updates.Add(update);
            Monitor.PulseAll(bot);
            return update;
        }

        private static string Keep(Bot bot, string name, byte[] bytes)
        {
            string id = "f" + bot.Files.Count.ToString("0000") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            bot.Files[id] = (name, bytes);
            return id;
        }

        /// <summary>A kept send, answered with the Message the servers return.</summary>
        private static JsonObject Send(Bot bot, string method, long chat, Dictionary<string, string> fields, Dictionary<string, (string Name, byte[] Bytes)> files)
        {
            // An edit is answered for any message_id, and gets a new id if none parses. Telegram
            // refuses a message it cannot find and returns the whole edited message.
            long messageId = method == "editMessageText" && long.TryParse(fields.GetValueOrDefault("message_id"), out long edited) ? edited : bot.NextMessage++;
            var message = new JsonObject { ["message_id"] = messageId, ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ["chat"] = new JsonObject { ["id"] = chat, ["type"] = "private" } };
            var record = new JsonObject { ["method"] = method, ["chat_id"] = chat, ["message_id"] = messageId };
            foreach (string name in new[] { "text", "caption", "reply_markup", "reply_to_message_id" })
                if (fields.TryGetValue(name, out string value))
                {
                    record[name] = value;
                    if (name == "text" || name == "caption") message[name] = value;
                }
            // Only uploaded parts appear in the answer. A photo or document sent as a file_id or
            // URL stays in fields, so the message carries none, unlike Telegram. A photo is a
            // single entry with file_name, not Telegram's sized PhotoSize list.
            foreach (var file in files)
            {
                string id = Keep(bot, file.Value.Name, file.Value.Bytes);
                var info = new JsonObject { ["file_id"] = id, ["file_unique_id"] = id, ["file_name"] = file.Value.Name, ["file_size"] = file.Value.Bytes.Length };
                message[file.Key] = file.Key == "photo" ? new JsonArray(info) : info;
                record["file_name"] = file.Value.Name;
                record["file_size"] = file.Value.Bytes.Length;
                record["file_id"] = id;
            }
            if (method == "editMessageText") message["edit_date"] = message["date"]?.DeepClone();
            bot.Sent.Add(record);
            return message;
        }

        private static JsonObject Error(int code, string description)
        {
            return new JsonObject { ["ok"] = false, ["error_code"] = code, ["description"] = description };
        }

        private static void Reply(HttpListenerContext context, int status, JsonObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
