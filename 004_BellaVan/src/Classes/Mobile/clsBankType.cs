namespace BellaVan.Classes.Mobile
{
    /// <summary>TblBank.Type: 0 our own bank accounts, 1 banks of customers' cheques</summary>
    internal enum clsBankType : byte
    {
        Own = 0,
        Customer = 1
    }
}
