/*
 * Supplies the next archive identifiers. MaxArchiveMainID returns the highest ArchiveMainID plus
 * one, or 1 when Max gives null. Document numbers come from NextDocumentNumber, which passes the
 * highest DocumentNumber plus one to clsNetworkDb.ReserveNumber under the key "ArchiveDocument"
 * and returns whatever that call gives back.
 */
using System.IO.Compression;
using System.Data.Linq;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;
using System.Transactions;
using System.Xml.XPath;
using System.Data.OleDb;

namespace BellaVan
{
    public class clsArchive
    {

        #region MaxArchiveMainID
        public long MaxArchiveMainID()
        {
            var maxFiche = (from x in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblArchiveMains
                            select x.ArchiveMainID).Max();
            if (maxFiche == null)
                return 1;
            else
                return long.Parse(maxFiche.ToString()) + 1;
        }
        #endregion

        #region MaxArchiveMainDocumenNumber

        public long MaxArchiveMainDocumenNumber()
        {
            return NextDocumentNumber();
        }

        // شمارۀ سند بعدی که روی شبکه رزرو می‌شود.
        public static long NextDocumentNumber()
        {
            // The cast to long? lets Max yield null on an empty table, so the first candidate
            // passed to ReserveNumber is 1.
            long max = Db.Read(db =>
                db.TblArchiveMains.Max(m => (long?)m.DocumentNumber)) ?? 0;
            return clsNetworkDb.ReserveNumber("ArchiveDocument", max + 1);
        }
        #endregion
    }
}
