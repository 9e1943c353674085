namespace BellaVan
{
    /// <summary>text.Convert(): the text with its digits in the chosen script (clsDigits.Convert).</summary>
    internal static class StringDigits
    {
        public static string Convert(this string text)
        {
            return clsDigits.Convert(text);
        }
    }
}
