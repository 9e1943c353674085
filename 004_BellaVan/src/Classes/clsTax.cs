/*
 * Holds one row of customer and factor data: the name, factor type, number and date as strings,
 * plus decimal debit, creditor and total amounts.
 */
namespace BellaVan.Classes
{
    using System;

    public class clsTax
    {
        public string CustomerName { get; set; }
        public string FactorType { get; set; }
        public string FactorNumber { get; set; }
        public string FactorDate { get; set; }
        public Decimal Debit { get; set; }
        public Decimal Creditor { get; set; }
        public Decimal TotalAmount { get; set; }
    }
}
