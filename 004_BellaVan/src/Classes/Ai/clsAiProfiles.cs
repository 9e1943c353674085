/*
 * Holds the preset values and texts for each provider card, and the model suggestions for chat,
 * transcription and speech. Models fetches the model ids a service reports over HTTP, and Filter
 * narrows them by task. Guess maps a saved base address back to a provider when existing settings
 * are reopened. Fetch failures come back as exceptions with a Persian message that can be shown to
 * the user as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /*
     * The ready-made settings behind each provider card, so a user only has to pick one
     * card instead of typing URLs, models and keys.
     *
     * Model menus come either from a fixed suggestion list or from what the service
     * itself reports; the reported list is filtered by task, dropping plain embedding,
     * image and other non-chat models from the chat menu.
     */
    internal static class clsAiProfiles
    {
        /// <summary>
        /// Base address of the built-in online service; Online and IHesab use it, and Guess also
        /// matches on part of it.
        /// </summary>
        public const string GapGptUrl = "https://api.gapgpt.app/v1";
        /// <summary>
        /// The offline chat models and transcription are separate local services on different
        /// ports.
        /// </summary>
        public const string OllamaUrl = "http://localhost:11434/v1";
        public const string WhisperUrl = "http://localhost:8008/v1";

        /// <summary>
        /// Voices[0] is the default voice in every preset.
        /// </summary>
        public static readonly string[] Voices =
            new string[] { "nova", "alloy", "ash", "coral", "echo", "fable", "onyx", "sage", "shimmer" };

        static clsAiProfiles()
        {
            // The |= adds TLS 1.2 to whatever protocols are already enabled. A static constructor
            // runs before the first member use, so it is in place before Models sends a request.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
        }

        public static string Title(AiProvider p)
        {
            // Online is handled by the default branch.
            switch (p)
            {
                case AiProvider.Offline: return "آفلاین — روی همین کامپیوتر (Ollama و Whisper)";
                case AiProvider.Custom: return "سفارشی — هر سرویس سازگار با OpenAI";
                case AiProvider.IHesab: return "اعتباری — دستیار آی حساب (شارژ از itorridex.ir)";
                default: return "آنلاین";
            }
        }

        public static string Description(AiProvider p)
        {
            // Online gets the default text.
            switch (p)
            {
                case AiProvider.Offline:
                    return "بدون اینترنت و هزینه؛ صدا و اطلاعات از کامپیوتر بیرون نمی‌رود. Ollama (مدل زبانی) و سرویس faster-whisper" +
                        " (گفتار به متن) باید روی همین کامپیوتر یا یک کامپیوتر شبکه اجرا باشند. هر دستور روی CPU حدود ۱۰ تا ۲۰" +
                        " ثانیه. برای جواب صوتی یک سرویس متن به گفتار محلی لازم است.";
                case AiProvider.Custom:
                    return "آدرس، کلید و مدل هر سرویس سازگار با OpenAI را خودتان وارد کنید.";
                case AiProvider.IHesab:
                    return "بدون پنل و کلید جداگانه: فقط کد فعال‌سازی که از آی حساب گرفته‌اید. هزینه هر دستور به ریال از اعتبار شما" +
                        " کم می‌شود و همیشه مانده را می‌بینید؛ اعتبار که تمام شود دستیار تا شارژ دوباره (از itorridex.ir) کار" +
                        " نمی‌کند. متن و صدا مستقیم از سرویس هوش مصنوعی می‌آید.";
                default:
                    return "سریع و دقیق، با اینترنت و کلید پنل گپ جی‌پی‌تی (هزینه هر دستور از اعتبار پنل کم می‌شود). صدا و متن دستور" +
                        " برای این سرویس فرستاده می‌شود.";
            }
        }

        /// <summary>Ready values behind a provider card.</summary>
        public static AiProfile Defaults(AiProvider p)
        {
            // Online and IHesab get identical values. Custom leaves BaseUrl and Model empty for
            // the user to fill in. Only Offline points transcription at its own address.
            switch (p)
            {
                case AiProvider.Offline:
                    return new AiProfile
                    {
                        BaseUrl = OllamaUrl, Model = "qwen2.5:7b", AudioMode = AiAudioMode.Transcribe,
                        TranscribeUrl = WhisperUrl, TranscribeModel = "large-v3-turbo",
                        SpeechVoice = Voices[0]
                    };
                case AiProvider.IHesab:
                    return new AiProfile
                    {
                        BaseUrl = GapGptUrl, Model = "gemini-2.5-flash", AudioMode = AiAudioMode.Direct,
                        TranscribeModel = "whisper-1", SpeechModel = "gpt-4o-mini-tts", SpeechVoice = Voices[0]
                    };
                case AiProvider.Custom:
                    return new AiProfile
                    {
                        AudioMode = AiAudioMode.Transcribe,
                        TranscribeModel = "whisper-1", SpeechModel = "gpt-4o-mini-tts", SpeechVoice = Voices[0]
                    };
                default:
                    return new AiProfile
                    {
                        BaseUrl = GapGptUrl, Model = "gemini-2.5-flash", AudioMode = AiAudioMode.Direct,
                        TranscribeModel = "whisper-1", SpeechModel = "gpt-4o-mini-tts", SpeechVoice = Voices[0]
                    };
            }
        }

        /// <summary>The ready model list for one task; empty means the person types the name.</summary>
        public static string[] Suggested(AiProvider p, AiTask task)
        {
            // IHesab uses the list last reported with the credit data. Until that data exists, it
            // falls through to the general lists below.
            if (p == AiProvider.IHesab && clsAiCredit.Last != null)
                return clsAiCredit.Last.ModelsFor(task).ToArray();
            if (p == AiProvider.Offline)
            {
                switch (task)
                {
                    case AiTask.Chat: return new string[] { "qwen2.5:7b", "qwen2.5:3b", "qwen2.5:14b", "llama3.1:8b", "gemma2:9b" };
                    case AiTask.Transcribe: return new string[] { "large-v3-turbo", "large-v3", "medium", "small" };
                    // Offline has no speech list, so the speech model name is typed by hand.
                    default: return new string[0];
                }
            }

            switch (task)
            {
                case AiTask.Chat:
                    return new string[]
                    {
                        "gemini-2.5-flash", "gemini-2.5-pro", "gemini-2.0-flash", "gpt-4o-mini", "gpt-4o", "gpt-4.1-mini", "gpt-4.1"
                    };
                case AiTask.Transcribe:
                    return new string[] { "whisper-1", "gpt-4o-mini-transcribe", "gpt-4o-transcribe" };
                // Any task other than Chat or Transcribe gets the speech list.
                default:
                    return new string[] { "gpt-4o-mini-tts", "tts-1", "tts-1-hd" };
            }
        }

        public static bool HearsAudio(string model)
        {
            // A case-insensitive substring test: "Gemini-2.5-Flash" and "gpt-4o-audio-preview"
            // give true, "gpt-4o" gives false.
            string m = (model ?? "").ToLowerInvariant();
            return m.Contains("gemini") || m.Contains("audio");
        }

        /// <summary>The provider a saved address belongs to, when existing settings are opened.</summary>
        public static AiProvider Guess(string baseUrl)
        {
            // Order matters: an empty address counts as Online before the host checks run. Any
            // localhost address, including the transcription port, counts as Offline.
            string v = (baseUrl ?? "").Trim().ToLowerInvariant();
            if (v.Length == 0 || v.Contains("gapgpt")) return AiProvider.Online;
            if (v.Contains("localhost") || v.Contains("127.0.0.1") || v.Contains(":11434")) return AiProvider.Offline;
            return AiProvider.Custom;
        }

        /// <summary>
        /// The models a service serves, narrowed to the ones useful for the picked task;
        /// a dedicated list stays whole.
        /// </summary>
        public static List<string> ListModels(string baseUrl, string key, AiTask task, bool dedicated)
        {
            // Models throws when the service cannot be read, so Filter only ever sees a list that
            // was fetched.
            return Filter(Models(baseUrl, key), task, dedicated);
        }

        public static List<string> Filter(List<string> all, AiTask task, bool dedicated)
        {
            // A dedicated list is returned as the same instance, unfiltered.
            if (dedicated) return all;

            // The matchers expect lowercased ids; each caller lowercases before calling them.
            Func<string, bool> speech = (id) => id.Contains("tts");
            Func<string, bool> transcribe = (id) => id.Contains("whisper") || id.Contains("transcribe");
            Func<string, bool> other = (id) => id.Contains("embed") || id.Contains("dall-e") || id.Contains("image")
                || id.Contains("moderation") || id.Contains("realtime") || id.Contains("rerank") || id.Contains("search");
            // With ids "whisper-1", "tts-1", "gpt-4o" and "text-embedding-3-small", Transcribe
            // keeps "whisper-1" and Speech keeps "tts-1".
            if (task == AiTask.Transcribe) return all.Where((id) => transcribe(id.ToLowerInvariant())).ToList();
            if (task == AiTask.Speech) return all.Where((id) => speech(id.ToLowerInvariant())).ToList();
            // Chat keeps only ids that match none of the three groups; for the ids above, that is
            // just "gpt-4o".
            return all.Where((id) =>
            {
                string m = id.ToLowerInvariant();
                return !speech(m) && !transcribe(m) && !other(m);
            }).ToList();
        }

        /// <summary>Every model id the service names, sorted; throws with a message a person can read.</summary>
        public static List<string> Models(string baseUrl, string key)
        {
            // The trailing slash is trimmed so that appending "/models" gives no double slash.
            string url = (baseUrl ?? "").Trim().TrimEnd('/');
            if (url.Length == 0) throw new InvalidOperationException("آدرس وارد نشده است.");

            HttpWebRequest request;
            // A malformed address fails when the request is created; that failure is rewrapped
            // with a readable message.
            try { request = (HttpWebRequest)WebRequest.Create(url + "/models"); }
            catch (Exception ex) { throw new InvalidOperationException("آدرس نامعتبر است: " + ex.Message); }

            request.Method = "GET"; request.Accept = "application/json";
            // Both the response wait and each read are limited to 15 seconds.
            request.Timeout = request.ReadWriteTimeout = 15000;
            // The key is optional: without one, no Authorization header is sent.
            if ((key ?? "").Trim().Length > 0) request.Headers["Authorization"] = "Bearer " + key.Trim();

            string body;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    body = reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                HttpWebResponse error = ex.Response as HttpWebResponse;
                // No HTTP response means the connection failed or timed out, so no status code can
                // be reported.
                if (error == null) throw new InvalidOperationException(ex.Status == WebExceptionStatus.Timeout ? "سرویس جواب نداد." : "وصل نشد: " + ex.Message);

                int code = (int)error.StatusCode;
                // 401 and 403 are reported as a bad key; any other status is reported with its
                // code.
                throw new InvalidOperationException((code == 401 || code == 403)
                    ? "کلید (API Key) نامعتبر است." : "سرویس خطا داد (" + code + ").");
            }

            // Any parse or shape error, such as a body that is not JSON, ends in one readable
            // message.
            try
            {
                JToken json = JToken.Parse(body);
                // Accepts a bare array, or an object with a "data" or "models" array. Anything
                // else gives an empty list.
                JArray list = json is JArray ? (JArray)json : (json["data"] as JArray ?? json["models"] as JArray) ?? new JArray();
                // Items may be plain strings or objects naming the id as "id", "name" or "model",
                // checked in that order. Blank ids are dropped, and duplicates that differ only in
                // case keep their first form.
                return list.Select((t) => t.Type == JTokenType.String ? (string)t
                    : (string)t["id"] ?? (string)t["name"] ?? (string)t["model"])
                    .Where((id) => !string.IsNullOrWhiteSpace(id))
                    .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy((id) => id, StringComparer.OrdinalIgnoreCase).ToList();
            }
            catch (Exception) { throw new InvalidOperationException("فهرست مدل‌ها قابل خواندن نبود."); }
        }
    }
}
