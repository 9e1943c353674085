/*
 * Describes a dining table by its number, title, seating capacity, active flag and an int
 * SortOrder.
 */
namespace BellaVan.CodeFirst
{
    public class TblDiningTable
    {
        public int TableID { get; set; }
        public int TableNumber { get; set; }
        public string Title { get; set; }
        public int Capacity { get; set; }
        public bool IsActive { get; set; }
        public int SortOrder { get; set; }
    }
}
