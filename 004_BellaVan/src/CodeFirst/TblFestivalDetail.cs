/*
 * Ties a serial number and job code to a product inside one festival, and references both the
 * festival and the product.
 */
namespace BellaVan.CodeFirst
{
    public class TblFestivalDetail
    {
        public long FestivalDetailsID { get; set; }
        public string SerialNumber { get; set; }
        public long FestivalID { get; set; }
        public long ProductID { get; set; }
        public long JobCode { get; set; }
    
        public virtual TblFestival TblFestival { get; set; }
        public virtual TblProduct TblProduct { get; set; }
    }
}
