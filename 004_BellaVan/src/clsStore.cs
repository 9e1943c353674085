/*
 * Reads and writes store rows through the shared LINQ to SQL data context and computes the next
 * code and ID for a new store.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Data;
using Telerik.WinControls.UI;

namespace BellaVan
{
    class clsStore
    {
        internal TblStore StoreProperty(long lngStoreCode)
        {
            // Returns null when no store has that code.
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Where(ct => ct.StoreCod == lngStoreCode).FirstOrDefault();
        }

        internal static long MaxStoreCod()
        {
            long lng = 0;
            try
            {
                // The next value is max + 1, so a max of 7 gives 8. A max of 0 gives 1, and an
                // empty table, where Max throws, also gives 1 through the catch.
                lng = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Max(mx => mx.StoreCod);
                if (lng != 0)
                    lng += 1;
                else
                    lng = 1;
            }
            catch (Exception)
            {
                lng = 1;
            }
            return lng;
        }

        internal static long MaxStoreID()
        {
            long lng = 0;
            try
            {
                // Same rule as MaxStoreCod, applied to StoreID.
                lng = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Max(mx => mx.StoreID);
                if (lng != 0)
                    lng += 1;
                else
                    lng = 1;
            }
            catch (Exception)
            {
                lng = 1;
            }
            return lng;
        }


        internal bool UpdateStore(TblStore tblStore)
        {
            TblStore StoreProperty;
            StoreProperty = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.Where(c => c.StoreID == tblStore.StoreID).FirstOrDefault();

            StoreProperty = tblStore;

            // Submits whatever changes are pending on the shared context and returns true unless
            // that call throws.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            return true;
        }
    }
}
