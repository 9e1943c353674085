/*
 * Maps a short print ID to a label, with byte file-name and row indexes.
 */
namespace BellaVan.CodeFirst
{
    public class TblInvoiceForPrint
    {
        public short PrintID { get; set; }
        public string PrintLable { get; set; }
        public byte FileNameIndex { get; set; }
        public byte RowIndex { get; set; }
    }
}
