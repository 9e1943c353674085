using System.Collections.Generic;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// Picks a cash box (F3 on the cash amount box); the choice is in TblCashInstance.
    /// </summary>
    public class frmSearchCash : frmSearchByName
    {
        /// <summary>The chosen cash box; null after cancel.</summary>
        public TblCash TblCashInstance;

        public frmSearchCash() : base("جستجوی صندوق", "نام صندوق")
        {
        }

        protected override IEnumerable<KeyValuePair<long, string>> Rows()
        {
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.Where(c => c.CashID > 0).OrderBy(c => c.CashName).ToList()
                .Select(c => new KeyValuePair<long, string>(c.CashID, c.CashName));
        }

        protected override bool Choose(long? id)
        {
            TblCashInstance = id == null ? null : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.FirstOrDefault(c => c.CashID == id);
            return TblCashInstance != null;
        }
    }
}
