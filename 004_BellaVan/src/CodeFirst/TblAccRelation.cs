/*
 * Entity with an integer ID and a name for a relation entry, and no navigation properties.
 */
namespace BellaVan.CodeFirst
{
    public class TblAccRelation
    {
        public int RelationID { get; set; }
        public string RelationName { get; set; }
    }
}
