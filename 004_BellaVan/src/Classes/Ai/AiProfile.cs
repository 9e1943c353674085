/*
 * Holds one AI endpoint configuration: chat, transcription and speech URLs, models, voice and
 * audio mode. Key is left out of JSON serialization.
 */
using Newtonsoft.Json;
namespace BellaVan.Classes.Ai
{
    internal sealed class AiProfile
    {
        public AiAudioMode AudioMode;
        public string BaseUrl = "";
        public string Model = "";
        public string TranscribeUrl = "";
        public string TranscribeModel = "";
        public string SpeechUrl = "";
        public string SpeechModel = "";
        public string SpeechVoice = "";
        [JsonIgnore]
        public string Key = "";
    }
}
