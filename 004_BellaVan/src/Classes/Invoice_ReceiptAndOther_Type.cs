namespace BellaVan.Classes
{
    /// <summary>
    /// What TblInvoice.ReceiptAndOtherType holds; a new invoice with nothing attached stores 0.
    /// </summary>
    public enum Invoice_ReceiptAndOther_Type : byte
    {
        Nothing = 0,
    }
}
