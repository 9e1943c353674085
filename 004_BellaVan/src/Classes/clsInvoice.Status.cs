namespace BellaVan.Classes
{
    public partial class clsInvoice
    {
        /// <summary>TblInvoice.Recycle: 1 live, 2 replaced by an edit, 3 deleted.</summary>
        public enum InvoiceStatus : byte
        {
            Exist = 1,
            Edited = 2,
            Deleted = 3
        }
    }
}
