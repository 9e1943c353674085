/*
 * Carries the single Message string that comes back from a table-data delete call.
 */
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public class sp_DeleteTableDataResult
    {
        public string Message { get; set; }
    }
}
