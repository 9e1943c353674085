/*
 * Maps a department ID to its name, with no related collections.
 */
namespace BellaVan.CodeFirst
{
    public class TblDepartment
    {
        public int DepartmentID { get; set; }
        public string DepartmentName { get; set; }
    }
}
