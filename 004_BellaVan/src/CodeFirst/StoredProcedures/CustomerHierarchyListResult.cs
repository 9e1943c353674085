/*
 * Carries one row of a customer hierarchy listing. Its eight properties match
 * AccHierarchyListResult in name and type, and it has no logic of its own.
 */
namespace BellaVan.CodeFirst.StoredProcedures
{

    public partial class CustomerHierarchyListResult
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
