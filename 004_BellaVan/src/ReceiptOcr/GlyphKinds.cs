namespace BellaVan.ReceiptOcr
{
    /// <summary>نوع نویسه‌ی قالب (همان مقدارهای GlyphTemplate.Kind).</summary>
    internal static class CharKind
    {
        public const byte Digit = GlyphTemplate.KindDigit;
        public const byte Punctuation = GlyphTemplate.KindPunct;
        public const byte Other = GlyphTemplate.KindOther;
    }

    /// <summary>خط نویسه (همان مقدارهای GlyphTemplate.Script)؛ Any یعنی بی‌فیلتر.</summary>
    internal static class CharScript
    {
        public const byte Any = 0;
        public const byte Persian = GlyphTemplate.Persian;
        public const byte Latin = GlyphTemplate.Latin;
    }

    /// <summary>منشأ قالب (GlyphTemplate.Source): قلم یا آموخته از رسید.</summary>
    internal static class BankSource
    {
        public const byte Font = 0;
        public const byte Learned = 1;
    }
}
