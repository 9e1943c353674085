using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// کدهای اشخاص در درخت اشخاص؛ همان قاعدهٔ کدگذاری کالا (clsProduct.MaxProductCod).
    /// </summary>
    internal partial class clsCustomer
    {
        /// <summary>
        /// The next CustomerCod under a parent (CustomerParentID; 0 is the main level). A main code
        /// follows the highest live main code above 100, or is 101. A child code follows the highest
        /// live sibling code, prefixed with the parent's code when it does not start with it; the
        /// first child is the parent's code followed by "0001". 0 means no code can be made there
        /// (a parent code of 18 digits or more, the fifth level).
        /// </summary>
        internal static long MaxCustomerCod(long parentId)
        {
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            long max = db.TblCustomers
                .Where(c => c.Recycle == false && c.CustomerCod > 100 && c.CustomerParentID == parentId)
                .Max(c => (long?)c.CustomerCod) ?? 0;
            long result;
            if (parentId == 0)
                result = max > 0 ? max + 1 : 101;
            else
            {
                long parentCod = db.TblCustomers.Where(c => c.CustomerID == parentId).Select(c => c.CustomerCod).FirstOrDefault();
                string prefix = parentCod.ToString();
                if (max > 0)
                {
                    // Example: parent 101 and sibling maximum 2050 gives 1012051; a sibling maximum
                    // of 1010003 already carries the prefix and gives 1010004.
                    string text = max.ToString();
                    result = (text.StartsWith(prefix) ? max : long.Parse(prefix + text)) + 1;
                }
                else
                    result = prefix.Length < 18 ? long.Parse(prefix + "0001") : 0;
            }
            // The code is reserved per parent, so two stations never hand out the same one.
            return clsNetworkDb.ReserveNumber("CustomerCod:" + parentId.ToString(), result);
        }
    }
}
