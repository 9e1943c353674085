/*
 * Loads active banks of one type, sorted by name, as lightweight Bank rows, optionally followed by
 * a placeholder entry for adding a new bank.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace BellaVan.Classes
{
    class clsBank
    {
        /// <summary>
        /// Each clsBank instance opens its own data context from the shared connection string, and
        /// BankList queries through it.
        /// </summary>
        BellaVanRepositorydbmlDataContext BellaVanEntitiesInstance = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);

        internal List<Bank> BankList(bool NewBankText, byte BankType)
        {
            // Skips recycled rows (Recycle nonzero) and every BankId of 0 or less, so the
            // placeholder appended below with ID 0 cannot be confused with a real bank.
            List<Bank> ListOfBank = (from bnk in BellaVanEntitiesInstance.TblBanks.OrderBy(bnk => bnk.BankName)
                                     where bnk.Recycle == 0 && bnk.Type == BankType && bnk.BankId > 0
                                     select new Bank
                                     {
                                         BankID = bnk.BankId,
                                         BankName = bnk.BankName,
                                         Jari = bnk.Jari,
                                         Branch = bnk.Branch
                                     }).ToList();
            if (NewBankText)
            {
                ListOfBank.Add(new Bank { BankID = 0, BankName = "*** جدید ***" });
            }
            return ListOfBank;
        }

        public class Bank
        {
            public int BankID { get; set; }
            public string BankName { get; set; }
            public string Jari { get; set; }
            public string Branch { get; set; }
        }
    }
}
