using System;
using System.Globalization;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>A number written in Persian words (for amounts on cheques and documents).</summary>
    public static class Persian_Number_To_String
    {
        /// <summary>The number in the text in words; text that is not a whole number gives "".</summary>
        public static string GET_Number_To_PersianString(string number)
        {
            string latin = new string((number ?? "").Select(c => c >= '۰' && c <= '۹' ? (char)('0' + (c - '۰')) : c).Where(c => c != ',' && c != '٬' && !char.IsWhiteSpace(c)).ToArray());
            decimal value;
            if (!decimal.TryParse(latin, NumberStyles.Number, CultureInfo.InvariantCulture, out value)) return "";
            return clsSayadPrint.NumberWords((long)Math.Truncate(value));
        }
    }
}
