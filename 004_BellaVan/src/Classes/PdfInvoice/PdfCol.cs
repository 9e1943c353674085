namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>نوع ستون جدول اقلام در فاکتور PDF، از روی عنوان ستون</summary>
    internal enum PdfCol
    {
        None,
        Row,
        Code,
        Name,
        Qty,
        Unit,
        Price,
        DiscAmount,
        DiscPercent,
        Total,
        Net,
        Tax
    }
}
