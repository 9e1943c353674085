namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// سرویس دهنده‌ی دستیار. NorveRex همان سرویس اعتباری IHesab است؛ OpenAI و LM نام‌های قدیمی
    /// آنلاین و آفلاین‌اند.
    /// </summary>
    public enum AiProvider
    {
        Online = 0,
        Offline = 1,
        Custom = 2,
        IHesab = 3,
        NorveRex = IHesab,
        OpenAI = Online,
        LM = Offline
    }

    /// <summary>کاری که از مدل خواسته می‌شود</summary>
    public enum AiTask
    {
        Chat,
        Transcribe,
        Speech
    }

    /// <summary>صدا مستقیم به مدل گفتگو می‌رود یا اول به متن تبدیل می‌شود</summary>
    public enum AiAudioMode
    {
        Direct = 0,
        Transcribe = 1
    }

    /// <summary>موتور خواندن پاسخ با صدا</summary>
    public enum AiVoiceEngine
    {
        Service = 0,
        Azure = 1,
        Piper = 2
    }

    /// <summary>قیمت هر مدل (ورودی و خروجی) که کاربر در تنظیمات وارد می‌کند</summary>
    public sealed class AiPrice
    {
        public decimal Input;
        public decimal Output;
    }

    /// <summary>مصرف توکن یک درخواست</summary>
    public sealed class AiUsage
    {
        public int PromptTokens;
        public int CachedTokens;
        public int CompletionTokens;
    }
}
