/*
 * A bank picker built on frmSearchByName that supplies the bank list and stores the confirmed bank
 * in TblBankInstance.
 */
using System.Collections.Generic;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// Picks a bank; the choice is in TblBankInstance.
    /// </summary>
    public class frmSearchBank : frmSearchByName
    {
        /// <summary>The chosen bank; null after cancel.</summary>
        public TblBank TblBankInstance;

        public frmSearchBank() : base("جستجوی بانک", "نام بانک")
        {
        }

        protected override IEnumerable<KeyValuePair<long, string>> Rows()
        {
            // The bank with BankId 0 is left out. The rows are read and sorted by name, then
            // projected to id and name pairs.
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.Where(c => c.BankId != 0).OrderBy(c => c.BankName).ToList()
                .Select(c => new KeyValuePair<long, string>(c.BankId, c.BankName));
        }

        protected override bool Choose(long? id)
        {
            // A null id clears the choice. An id with no bank returns false, and the base form
            // then closes with Cancel.
            TblBankInstance = id == null ? null : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.FirstOrDefault(c => c.BankId == id);
            return TblBankInstance != null;
        }
    }
}
