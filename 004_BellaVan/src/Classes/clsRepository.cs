/*
 * Reads repository data: row lookups and next-number values come through the shared LINQ data
 * context in clsPublic, and the consignment flag through a raw query via BellaVan.Core.Db.Read.
 */
using System;
using System.Linq;

namespace BellaVan.Classes
{
    internal class clsRepository
    {
        /// <summary>
        /// Returns the first row whose RepositoryCod matches, or null when none does.
        /// </summary>
        internal TblRepository CustomerProperty(long lngRepositoryCode)
        {
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(ct => ct.RepositoryCod == lngRepositoryCode).FirstOrDefault();
        }

        /// <summary>
        /// The next code is the current maximum plus one, e.g. 41 gives 42. On an empty table Max
        /// throws and the exception is caught, so that case, a maximum of 0 and any other exception
        /// all give 1.
        /// </summary>
        internal static long MaxRepositoryCod()
        {
            long lngReturnValue = 0L;
            try
            {
                lngReturnValue = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Max(mx => mx.RepositoryCod);
                if (lngReturnValue != 0)
                {
                    lngReturnValue = lngReturnValue + 1;
                }
                else
                {
                    lngReturnValue = 1;
                }
            }
            catch (Exception)
            {
                lngReturnValue = 1;
            }
            return lngReturnValue;
        }

        /// <summary>
        /// True when the repository is kept out of consignment (TblRepository.LockedForConsign), so a
        /// consignment row is never filled with it.
        /// </summary>
        internal static bool IsLockedForConsign(int repositoryId)
        {
            // {0} is filled from repositoryId; a missing row makes FirstOrDefault return false, so
            // an unknown id counts as not locked.
            return BellaVan.Core.Db.Read(db => db.ExecuteQuery<bool>(
                "SELECT LockedForConsign FROM dbo.TblRepository WHERE RepositoryID = {0}", repositoryId).FirstOrDefault());
        }

        /// <summary>
        /// Same rule as MaxRepositoryCod, applied to RepositoryID: the maximum plus one, or 1 on an
        /// empty table, a maximum of 0 or any exception.
        /// </summary>
        internal static long MaxRepositoryID()
        {
            long lngReturnValue = 0L;
            try
            {
                lngReturnValue = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Max(mx => mx.RepositoryID);
                if (lngReturnValue != 0)
                {
                    lngReturnValue = lngReturnValue + 1;
                }
                else
                {
                    lngReturnValue = 1;
                }
            }
            catch (Exception)
            {
                lngReturnValue = 1;
            }
            return lngReturnValue;
        }
    }
}
