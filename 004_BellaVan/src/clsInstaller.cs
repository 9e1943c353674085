/*
 * Reads and writes installer rows through the data context exposed by clsPublic. It derives the
 * next InstallerCod and InstallerID as the current maximum plus one. ComboList supplies the active
 * installers, sorted by name, with a blank first entry for combo boxes.
 */
using System;
using System.Linq;
namespace BellaVan
{
    /// <summary>
    /// نصاب
    /// </summary>
    internal class clsInstaller
    {
        #region Properties
        /// <summary>
        /// خواندن نصاب
        /// </summary>
        internal TblInstaller InstallerProperty(long lngInstallerCode)
        {
            // Returns null when no row has the given InstallerCod.
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers
                .Where(ct => ct.InstallerCod == lngInstallerCode).FirstOrDefault<TblInstaller>();
        }

        /// <summary>
        /// ایجاد کد نصاب
        /// </summary>
        internal static long MaxInstallerCod()
        {
            long lngMaxInstallerCod = 0;
            try
            {
                lngMaxInstallerCod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Max(mx => mx.InstallerCod);
                // A maximum of 41 gives 42, and a maximum of 0 gives 1. Any exception from the
                // query also falls back to 1 in the catch below.
                if (lngMaxInstallerCod != 0)
                    lngMaxInstallerCod = lngMaxInstallerCod + 1;
                else
                    lngMaxInstallerCod = 1;
            }
            catch (Exception)
            {
                lngMaxInstallerCod = 1;
            }
            return lngMaxInstallerCod;
        }
        #endregion


        #region Update

        /// <summary>
        /// اصلاح نصاب
        /// </summary>
        internal bool UpdateInstaller(TblInstaller tblInstaller)
        {
            // Finds the stored row by InstallerID, then submits whatever changes the shared
            // context is tracking. Returns true whenever nothing throws.
            TblInstaller EditInstaller = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Where(c => c.InstallerID == tblInstaller.InstallerID).FirstOrDefault();
            EditInstaller = tblInstaller;
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            return true;
        }
        #endregion

        #region Selects
        /// <summary>
        /// لیست TblInstallers برای کامبوباکس
        /// </summary>
        internal static System.Collections.Generic.List<BellaVan.TblInstaller> ComboList()
        {
            System.Collections.Generic.List<BellaVan.TblInstaller> list = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers
               .Where(sa => sa.IsActive == true).OrderBy(sna => sna.InstallerName).ToList<BellaVan.TblInstaller>();
            // A placeholder with InstallerID 0 and an empty name goes in at index 0. The list
            // therefore always has at least one entry, even when no installer is active.
            list.Insert(0, new BellaVan.TblInstaller { InstallerID = 0, InstallerName = "" });
            return list;

        }
        #endregion

        #region MaxInstallerID

        /// <summary>
        /// ایجاد شناسه نصاب
        /// </summary>
        internal static long MaxInstallerID()
        {
            long lngMaxInstallerCod = 0;
            try
            {
                // Applies the same max-plus-one rule as MaxInstallerCod to InstallerID, with the
                // same fallback to 1.
                lngMaxInstallerCod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Max(mx => mx.InstallerID);
                if (lngMaxInstallerCod != 0)
                    lngMaxInstallerCod = lngMaxInstallerCod + 1;
                else
                    lngMaxInstallerCod = 1;
            }
            catch (Exception)
            {
                lngMaxInstallerCod = 1;
            }
            return lngMaxInstallerCod;
        }
        #endregion
    }
}
