namespace BellaVan
{
    /// <summary>One bank of the cheque grid's bank picker: the value the bank column stores and the name shown.</summary>
    internal sealed class BankChoice
    {
        public object Id;
        public string Name;
    }
}
