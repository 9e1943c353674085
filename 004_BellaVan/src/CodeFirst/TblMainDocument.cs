/*
 * Records a main document's serial number with its reference, customer, bank and store IDs, a
 * Recycle byte and a reference to its store.
 */
namespace BellaVan.CodeFirst
{
    public class TblMainDocument
    {
        public long MainDocumentID { get; set; }
        public int RefrenceID { get; set; }
        public byte Recycle { get; set; }
        public long CustomerID { get; set; }
        public long BankID { get; set; }
        public long DocumentSerialNumber { get; set; }
        public int StoreID { get; set; }
    
        public virtual TblStore TblStore { get; set; }
    }
}
