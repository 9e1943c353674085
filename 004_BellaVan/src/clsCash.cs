/*
 * Reads cash-box rows and computes the next cash code and ID through the shared LINQ to SQL data
 * context exposed by clsPublic. Lookups, the max queries and SubmitChanges therefore all work on
 * the same context and its tracked changes.
 */
using System;
using System.Linq;

namespace BellaVan
{
    class clsCash
    {
        /// <summary>
        /// باز گرداندن جدول صندوق
        /// </summary>
        /// <param name="lngCashCode">کد صندوق</param>
        /// <returns></returns>
        internal TblCash CashProperty(long lngCashCode)
        {
            // Only rows with Recycle equal to 1 match, and no match yields null.
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes
                .Where(ct => ct.Recycle == 1 && ct.CashCod == lngCashCode).FirstOrDefault();
        }

        /// <summary>
        /// کد ماکس صندوق
        /// </summary>
        /// <returns></returns>
        internal static long MaxCashCod()
        {
            long lngMaxCash = 0;
            try
            {
                // Max spans every row regardless of Recycle, so the next code is one past the
                // highest code in the table. For example, a highest code of 7 gives 8, and 0 gives
                // 1.
                lngMaxCash = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes
                    .Max(mx => mx.CashCod);
                if (lngMaxCash != 0)
                {
                    lngMaxCash += 1;
                }
                else
                {
                    lngMaxCash = 1;
                }
            }
            catch (System.Exception)
            {
                // Any exception from the query, such as Max finding no rows, also starts numbering
                // at 1.
                lngMaxCash = 1;
            }
            return lngMaxCash;
        }
        /// <summary>
        /// متد بازگرداندن ماکس کد ازجدول صندوق
        /// </summary>
        /// <returns></returns>
        internal static long MaxCashID()
        {
            long lngMaxCash = 0;
            try
            {
                lngMaxCash = Convert.ToInt64(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes
                    .Max(mx => mx.CashID));
                if (lngMaxCash != 0)
                {
                    lngMaxCash += 1;
                }
                else
                {
                    lngMaxCash = 1;
                }
            }
            catch (System.Exception)
            {
                lngMaxCash = 1;
            }

            return lngMaxCash;
        }
        /// <summary>
        /// متد اصلاح اطلاعات صندوق در جدول صندوق
        /// </summary>
        /// <param name="TblCash"></param>
        /// <returns></returns>
        internal bool UpdateCash(TblCash TblCash)
        {
            TblCash TblCashNew =clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes
                .Where(c => c.CashID == TblCash.CashID).FirstOrDefault();
            TblCash = TblCashNew;
            // SubmitChanges sends every pending change tracked by the shared context, not only the
            // cash row, and the method returns true whenever that call does not throw.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            return true;
        }
    }
}
