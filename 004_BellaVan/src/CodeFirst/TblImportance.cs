/*
 * Names an importance level with a byte grade from 0 to 255.
 */
namespace BellaVan.CodeFirst
{
    public class TblImportance
    {
        public int ImportanceID { get; set; }
        public string importanceName { get; set; }
        public byte ImportanceGrade { get; set; }
    }
}
