/*
 * Looks up sales man rows by SalesManCod through the data context exposed by clsPublic. It derives
 * the next SalesManCod and SalesManID as the current maximum plus one, and saves edits by
 * submitting the context's pending changes.
 */
using System;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// بازاریاب
    /// </summary>
    internal class clsSalesMan
    {
        #region Properties
        /// <summary>
        /// خواندن بازاریاب
        /// </summary>
        internal TblSalesMan SalesManProperty(long lngSalesManCode)
        {
            // Returns null when no row has this SalesManCod.
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans
                .Where(ct => ct.SalesManCod == lngSalesManCode).FirstOrDefault<TblSalesMan>();
        }

        /// <summary>
        /// ایجاد کد بازاریاب
        /// </summary>
        internal static long MaxSalesManCod()
        {
            long lngMaxSalesManCod = 0;
            try
            {
                lngMaxSalesManCod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Max(mx => mx.SalesManCod);
                // For example, a maximum of 7 yields 8. A maximum of 0, or any exception from the
                // query, yields 1.
                if (lngMaxSalesManCod != 0)
                    lngMaxSalesManCod = lngMaxSalesManCod + 1;
                else
                    lngMaxSalesManCod = 1;
            }
            catch (Exception)
            {
                lngMaxSalesManCod = 1;
            }
            return lngMaxSalesManCod;
        }
        #endregion

        #region Update
        /// <summary>
        /// اصلاح بازاریاب
        /// </summary>
        internal bool UpdateSalesMan(TblSalesMan tblSalesMan)
        {
            // The row is looked up by SalesManID before SubmitChanges sends every change the
            // shared context is tracking. The method returns true unless something throws.
            TblSalesMan EditSalesMan = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Where(c => c.SalesManID == tblSalesMan.SalesManID).FirstOrDefault();
            EditSalesMan = tblSalesMan;
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            return true;
        }
        #endregion

        #region SalesManMaxID

        /// <summary>
        /// ایجاد شناسه بازاریاب
        /// </summary>
        internal static long MaxSalesManID()
        {
            long lngMaxSalesManCod = 0;
            try
            {
                lngMaxSalesManCod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Max(mx => mx.SalesManID);
                // Uses the same rule for SalesManID: the maximum plus one, or 1 when the maximum
                // is 0 or the query throws.
                if (lngMaxSalesManCod != 0)
                    lngMaxSalesManCod = lngMaxSalesManCod + 1;
                else
                    lngMaxSalesManCod = 1;
            }
            catch (Exception)
            {
                lngMaxSalesManCod = 1;
            }
            return lngMaxSalesManCod;
        }
        #endregion
    }
}
