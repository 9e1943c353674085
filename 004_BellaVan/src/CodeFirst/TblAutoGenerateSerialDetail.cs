/*
 * Entity for one generated serial number of a product, with its position in SeiralIndex and a link
 * to its TblAutoGenerateSerialMain group.
 */
namespace BellaVan.CodeFirst
{
    public class TblAutoGenerateSerialDetail
    {
        public long AutoGenerateSerialDetailsID { get; set; }
        public long AutoGenerateSerialMainID { get; set; }
        public long ProductID { get; set; }
        public string SerialNumber { get; set; }
        public int SeiralIndex { get; set; }
    
        public virtual TblAutoGenerateSerialMain TblAutoGenerateSerialMain { get; set; }
    }
}
