/*
 * Links a customer ID to a location with a description; only the location has a reference.
 */
namespace BellaVan.CodeFirst
{
    public class TblLocationDetail
    {
        public long LocationDetailsID { get; set; }
        public int LocationID { get; set; }
        public long CustomerID { get; set; }
        public string Description { get; set; }
    
        public virtual TblLocation TblLocation { get; set; }
    }
}
