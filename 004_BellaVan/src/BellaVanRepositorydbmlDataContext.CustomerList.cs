using System.Collections.Generic;
using System.Linq;

namespace BellaVan
{
    public partial class BellaVanRepositorydbmlDataContext
    {
        /// <summary>The live persons (CustomerTypeCode 1) by name, for the main window's phone book.</summary>
        public List<TblCustomer> CustomerList()
        {
            return TblCustomers.Where(c => c.CustomerTypeCode == 1 && c.Recycle == false).OrderBy(c => c.CustomerName).ToList();
        }
    }
}
