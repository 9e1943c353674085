/*
 * Returns the next invoice merge ID, one more than the largest stored MergeFactorID. If the query
 * fails, for example on an empty table, it returns 1.
 */
namespace BellaVan.Classes
{
    using System;
    using System.Linq;

    public partial class clsInvoice
    {
        public static long MaxInvoiceMergeID()
        {
            try
            {
                long MaxID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Select(y => (long)y.MergeFactorID).Max();
                return MaxID + 1;
            }
            catch (Exception)
            {

                return 1;
            }

        }
    }
}
