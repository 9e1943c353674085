namespace BellaVan.Classes.Ai
{
    internal static partial class clsAiReport
    {
        /// <summary>
        /// The price kinds a sale is priced from, in the order they are tried (the same numbers the
        /// static constructor gives SaleKinds).
        /// </summary>
        private enum InvoiceKind
        {
            SaleDemand = 1,
            Sale = 3,
            SaleReturn = 4,
            ConsignSale = 5,
            ConsignSaleReturn = 6
        }

        /// <summary>A list word («لیست»، «فهرست» …) or the given alternative.</summary>
        private static string PreWordOr(string alternative)
        {
            return "(?:" + ListWord + "|" + alternative + ")";
        }

        /// <summary>The party named after «به»: the rest of the sentence, captured as p.</summary>
        private static string WhoPattern()
        {
            return @"(?<p>[^\.,!؟?;؛\n]+)";
        }
    }
}
