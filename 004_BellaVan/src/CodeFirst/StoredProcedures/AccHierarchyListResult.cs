/*
 * Holds one row of an account hierarchy listing as plain settable properties with no logic. Every
 * numeric property is a nullable long, so any of them can be null.
 */
namespace BellaVan.CodeFirst.StoredProcedures
{

    public partial class AccHierarchyListResult
    {

        public long? CustomerID { get; set; }

        public long? AccID { get; set; }

        public string CustomerName { get; set; }

        public long? CustomerParentID { get; set; }

        public long? AccParentID { get; set; }

        public string Parents { get; set; }

        public long? MainParent { get; set; }

        public string ParentName { get; set; }
    }
}
