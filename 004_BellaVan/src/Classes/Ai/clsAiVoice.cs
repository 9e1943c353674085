using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /// <summary>One piece of an answer to be spoken, and the silence after it.</summary>
    internal sealed class AiVoicePart
    {
        public string Text = "";
        public int PauseMs;
    }

    /// <summary>
    /// Turning answers into speech: the text is cut at commas and sentence ends (each cut gets
    /// its pause), every piece is spoken by the chosen engine (the speech service of the
    /// assistant, Azure, or Piper on this machine) and kept in a cache folder, so the same
    /// sentence is not paid for twice.
    /// </summary>
    internal static class clsAiVoice
    {
        public static readonly string[] AzureVoices = { "fa-IR-DilaraNeural", "fa-IR-FaridNeural" };

        private static string CacheFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NorveRex", "Voice"); }
        }

        private static readonly HashSet<string> usedRoots = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Joins the spoken lines of an answer into one text, each ending as a sentence.</summary>
        public static string Join(IEnumerable<string> lines)
        {
            var parts = (lines ?? Enumerable.Empty<string>()).Select(l => (l ?? "").Trim()).Where(l => l.Length > 0)
                .Select(l => ".!?؟".IndexOf(l[l.Length - 1]) >= 0 ? l : l + ".");
            return string.Join(" ", parts);
        }

        /// <summary>The pieces of a text: cut after each sentence end and each comma.</summary>
        public static List<AiVoicePart> Parts(AiSettings s, string text)
        {
            var list = new List<AiVoicePart>();
            foreach (Match m in Regex.Matches(text ?? "", @"[^.!?؟،,;؛\n]+[.!?؟،,;؛\n]*"))
            {
                string piece = m.Value.Trim();
                if (piece.Trim('.', '!', '?', '؟', '،', ',', ';', '؛').Trim().Length == 0) continue;
                char last = piece[piece.Length - 1];
                int pause = ".!?؟\n".IndexOf(last) >= 0 ? s.PeriodPauseMs : "،,;؛".IndexOf(last) >= 0 ? s.CommaPauseMs : 0;
                list.Add(new AiVoicePart { Text = piece, PauseMs = Math.Max(0, pause) });
            }
            return list;
        }

        /// <summary>Starts speaking every piece at once; the clips arrive in order of the list.</summary>
        public static List<Task<byte[]>> Start(AiSettings s, List<AiVoicePart> parts, CancellationToken token)
        {
            return parts.Select(p => Task.Run(() => Speak(s, p.Text), token)).ToList();
        }

        /// <summary>One clip (WAV, or MP3 from some services), from the cache when it was spoken before.</summary>
        public static byte[] Speak(AiSettings s, string text)
        {
            string file = CacheFile(s, text);
            if (File.Exists(file)) return File.ReadAllBytes(file);
            byte[] audio;
            switch (s.VoiceEngine)
            {
                case AiVoiceEngine.Azure: audio = Azure(s, text); break;
                case AiVoiceEngine.Piper: audio = Piper(s, text); break;
                default: audio = Service(s, text); break;
            }
            try
            {
                Directory.CreateDirectory(CacheFolder);
                File.WriteAllBytes(file, audio);
            }
            catch (Exception) { }
            return audio;
        }

        private static string CacheFile(AiSettings s, string text)
        {
            string key = s.VoiceEngine + "|" + s.VoiceTitle + "|" + s.SpeechVoice + "|" + s.VoiceRate + "|" + text;
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                return Path.Combine(CacheFolder, BitConverter.ToString(hash, 0, 16).Replace("-", "") + ".audio");
            }
        }

        /// <summary>Deletes every cached clip; returns how many files went.</summary>
        public static int ClearCache()
        {
            int count = 0;
            if (!Directory.Exists(CacheFolder)) return 0;
            foreach (string f in Directory.GetFiles(CacheFolder))
            {
                try { File.Delete(f); count++; } catch (Exception) { }
            }
            return count;
        }

        // ------------------------------------------------------------------ engines

        /// <summary>The assistant's speech service (OpenAI-style /audio/speech), asked for WAV.</summary>
        private static byte[] Service(AiSettings s, string text)
        {
            string url = s.SpeechUrl.TrimEnd('/') + "/audio/speech";
            var body = new JObject
            {
                { "model", (s.SpeechModel ?? "").Trim() }, { "voice", (s.SpeechVoice ?? "").Trim() },
                { "input", text }, { "response_format", "wav" }
            };
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = request.ReadWriteTimeout = 60000;
            if (s.Key.Length > 0) request.Headers["Authorization"] = "Bearer " + s.Key;
            Tune(request);
            return Post(request, Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
        }

        /// <summary>Azure speech (SSML), 24 kHz 16-bit mono WAV, rate from the settings.</summary>
        private static byte[] Azure(AiSettings s, string text)
        {
            string voice = (s.AzureVoice ?? "").Trim().Length > 0 ? s.AzureVoice.Trim() : AzureVoices[0];
            string ssml = "<speak version='1.0' xml:lang='fa-IR'><voice name='" + voice + "'><prosody rate='" + s.VoiceRate + "%'>"
                + System.Security.SecurityElement.Escape(text) + "</prosody></voice></speak>";
            var request = (HttpWebRequest)WebRequest.Create("https://" + s.AzureRegion.Trim() + ".tts.speech.microsoft.com/cognitiveservices/v1");
            request.Method = "POST";
            request.ContentType = "application/ssml+xml";
            request.Headers["Ocp-Apim-Subscription-Key"] = s.AzureKey.Trim();
            request.Headers["X-Microsoft-OutputFormat"] = "riff-24khz-16bit-mono-pcm";
            request.UserAgent = "NorveRex";
            request.Timeout = request.ReadWriteTimeout = 30000;
            Tune(request);
            return Post(request, Encoding.UTF8.GetBytes(ssml));
        }

        public static bool PiperReady(AiSettings s)
        {
            return !string.IsNullOrWhiteSpace(s.PiperPath) && File.Exists(s.PiperPath)
                && !string.IsNullOrWhiteSpace(s.PiperModel) && File.Exists(s.PiperModel);
        }

        /// <summary>Piper on this machine: the text on standard input, a WAV file out.</summary>
        private static byte[] Piper(AiSettings s, string text)
        {
            if (!PiperReady(s)) throw new InvalidOperationException("برنامه یا مدل Piper پیدا نشد.");
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            // Piper's length scale is the inverse of speed: a rate of -5% speaks slower.
            double scale = 1.0 / Math.Max(0.5, 1.0 + s.VoiceRate / 100.0);
            var info = new ProcessStartInfo(s.PiperPath,
                "--model \"" + s.PiperModel + "\" --output_file \"" + output + "\" --length_scale " + scale.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture))
            {
                UseShellExecute = false, CreateNoWindow = true, RedirectStandardInput = true,
                RedirectStandardError = true, StandardErrorEncoding = Encoding.UTF8
            };
            try
            {
                using (var p = Process.Start(info))
                {
                    using (var input = new StreamWriter(p.StandardInput.BaseStream, new UTF8Encoding(false)))
                        input.Write(text);
                    p.StandardError.ReadToEnd();
                    if (!p.WaitForExit(60000)) { try { p.Kill(); } catch (Exception) { } }
                }
                if (!File.Exists(output)) throw new InvalidOperationException("Piper صدایی نساخت.");
                return File.ReadAllBytes(output);
            }
            finally { try { File.Delete(output); } catch (Exception) { } }
        }

        private static byte[] Post(HttpWebRequest request, byte[] body)
        {
            request.ContentLength = body.Length;
            using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var ms = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch (WebException we)
            {
                var response = we.Response as HttpWebResponse;
                if (response == null) throw;
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    throw new InvalidOperationException("سرویس صدا پاسخ نداد (" + (int)response.StatusCode + "): " + reader.ReadToEnd());
            }
        }

        // ------------------------------------------------------------------ audio

        /// <summary>The PCM data of a RIFF/WAVE clip, or null when the bytes are not WAV.</summary>
        public static WavPcm ReadWav(byte[] data)
        {
            if (data == null || data.Length < 44 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
                return null;
            var wav = new WavPcm();
            int pos = 12;
            while (pos + 8 <= data.Length)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                int start = pos + 8;
                if (size < 0 || start + size > data.Length) size = data.Length - start;
                if (id == "fmt ")
                {
                    wav.Channels = BitConverter.ToInt16(data, start + 2);
                    wav.Rate = BitConverter.ToInt32(data, start + 4);
                    wav.Bits = BitConverter.ToInt16(data, start + 14);
                }
                else if (id == "data")
                {
                    wav.Data = new byte[size];
                    Buffer.BlockCopy(data, start, wav.Data, 0, size);
                    break;
                }
                pos = start + size + (size & 1);
            }
            return wav.Data == null || wav.Rate == 0 ? null : wav;
        }

        private static byte[] WriteWav(WavPcm wav)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + wav.Data.Length); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)wav.Channels);
                w.Write(wav.Rate); w.Write(wav.Rate * wav.BlockAlign); w.Write((short)wav.BlockAlign); w.Write((short)wav.Bits);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(wav.Data.Length); w.Write(wav.Data);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// One voice message for a bot: the pieces spoken and joined with their pauses into one
        /// WAV, turned into OGG/Opus by ffmpeg when its path is set. Null when nothing can be spoken.
        /// </summary>
        public static byte[] ForMessenger(AiSettings s, string text)
        {
            var parts = Parts(s, text);
            if (parts.Count == 0 || !s.CanSpeak) return null;
            WavPcm all = null;
            var data = new MemoryStream();
            foreach (var part in parts)
            {
                var wav = ReadWav(Speak(s, part.Text));
                if (wav == null) continue;
                if (all == null) all = new WavPcm { Rate = wav.Rate, Channels = wav.Channels, Bits = wav.Bits };
                if (!all.SameFormat(wav)) continue;
                data.Write(wav.Data, 0, wav.Data.Length);
                byte[] silence = wav.Silence(part.PauseMs);
                data.Write(silence, 0, silence.Length);
            }
            if (all == null) return null;
            all.Data = data.ToArray();
            byte[] joined = WriteWav(all);
            if (string.IsNullOrWhiteSpace(s.FfmpegPath) || !File.Exists(s.FfmpegPath)) return joined;
            string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            string output = Path.ChangeExtension(input, ".ogg");
            try
            {
                File.WriteAllBytes(input, joined);
                var info = new ProcessStartInfo(s.FfmpegPath, "-y -loglevel error -i \"" + input + "\" -c:a libopus -b:a 32k \"" + output + "\"")
                { UseShellExecute = false, CreateNoWindow = true };
                using (var p = Process.Start(info)) p.WaitForExit(60000);
                return File.Exists(output) ? File.ReadAllBytes(output) : joined;
            }
            finally
            {
                try { File.Delete(input); } catch (Exception) { }
                try { File.Delete(output); } catch (Exception) { }
            }
        }

        // ------------------------------------------------------------------ connections

        /// <summary>Settings that make the many small requests of the assistant quicker.</summary>
        public static void Tune(HttpWebRequest request)
        {
            request.KeepAlive = true;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.ServicePoint.Expect100Continue = false;
            request.ServicePoint.UseNagleAlgorithm = false;
        }

        /// <summary>Remembers a server the assistant talks to, so Warm can open its connection early.</summary>
        public static void Used(string root)
        {
            if (string.IsNullOrWhiteSpace(root)) return;
            lock (usedRoots) usedRoots.Add(root.Trim().TrimEnd('/'));
        }

        /// <summary>
        /// Opens the connections the next answer will need (DNS, TLS) in the background; with
        /// voice, also the speech engine's host.
        /// </summary>
        public static void Warm(AiSettings s, bool bot, bool voice)
        {
            var roots = new List<string>();
            lock (usedRoots) roots.AddRange(usedRoots);
            if (!string.IsNullOrWhiteSpace(s.BaseUrl)) roots.Add(s.BaseUrl.Trim());
            if (voice && s.VoiceEngine == AiVoiceEngine.Service && s.SpeechUrl.Length > 0) roots.Add(s.SpeechUrl);
            if (voice && s.VoiceEngine == AiVoiceEngine.Azure && !string.IsNullOrWhiteSpace(s.AzureRegion))
                roots.Add("https://" + s.AzureRegion.Trim() + ".tts.speech.microsoft.com/");
            foreach (string root in roots.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                string target = root;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        var request = (HttpWebRequest)WebRequest.Create(target);
                        request.Method = "HEAD";
                        request.Timeout = 8000;
                        Tune(request);
                        using (request.GetResponse()) { }
                    }
                    catch (Exception) { }
                });
            }
        }
    }
}
