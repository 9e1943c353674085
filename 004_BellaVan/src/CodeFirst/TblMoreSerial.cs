/*
 * Ties an extra barcode pattern and a byte start length to a product.
 */
namespace BellaVan.CodeFirst
{
    public class TblMoreSerial
    {
        public long ProductID { get; set; }
        public string BarcodModel { get; set; }
        public int ID { get; set; }
        public byte StartBarcodLenght { get; set; }
    
        public virtual TblProduct TblProduct { get; set; }
    }
}
