using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>Looks persons up by the code typed in the grids.</summary>
    internal partial class clsCustomer
    {
        /// <summary>The person with this code, or null when none has it.</summary>
        internal TblCustomer CustomerPropertyWithCod(long lngCustomerCode)
        {
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(ct => ct.CustomerCod == lngCustomerCode).FirstOrDefault();
        }
    }
}
