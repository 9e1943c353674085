namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// The limits a question puts on a report: a range with strict or inclusive ends, how many
    /// rows, which way to sort, how old the last activity must be, and the field and group it names.
    /// </summary>
    internal sealed class AiReportFilter
    {
        public const string Amount = "amount";
        public const string Quantity = "quantity";
        public const string Price = "price";

        public decimal? Min;
        public decimal? Max;
        public bool MinStrict;
        public bool MaxStrict;
        public int Limit;
        /// <summary>
        /// Negative sorts ascending, positive descending, and zero leaves the choice to the bounds.
        /// </summary>
        public int Order;
        public int StaleDays;
        public string Field = "";
        public string Group = "";

        public bool HasRange { get { return Min.HasValue || Max.HasValue; } }

        /// <summary>
        /// A named Field alone does not count, since it only says where the range applies.
        /// </summary>
        public bool Any { get { return HasRange || Limit > 0 || Order != 0 || StaleDays > 0 || Group.Length > 0; } }

        /// <summary>Whether the range applies to this field, taking the fallback when none was named.</summary>
        public bool On(string field, string fallback)
        {
            return (Field.Length > 0 ? Field : fallback) == field;
        }

        /// <summary>Whether a value lies inside the range.</summary>
        public bool Pass(decimal v)
        {
            // A strict bound rejects the bound itself: with Min 10, MinStrict passes 10.01 but not
            // 10, while an inclusive Min passes 10.
            if (Min.HasValue && (MinStrict ? v <= Min.Value : v < Min.Value)) return false;
            if (Max.HasValue && (MaxStrict ? v >= Max.Value : v > Max.Value)) return false;
            return true;
        }

        /// <summary>An explicit order wins; otherwise an upper bound alone sorts from the smallest up.</summary>
        public bool Ascending { get { return Order < 0 || (Order == 0 && Max.HasValue && !Min.HasValue); } }
    }
}
