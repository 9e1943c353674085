using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// The two hooks an invoice edit hands to clsAiPosting.PostMobile: the freshness test and the
    /// reply recorded with the new invoice.
    /// </summary>
    internal static partial class clsMobileCommands
    {
        /// <summary>
        /// Records the done reply of an edit inside the posting transaction, as a new post does:
        /// the new document, its number and its version. The phone's baseVersion of the edited invoice
        /// was already checked by InvoiceUnchanged.
        /// </summary>
        private static void OnInvoiceReplaced(Guid id, string kind, string device, short userId, long baseVersion,
            string type, long entityId, long number, string text)
        {
            JObject reply = Reply(id, "done", null);
            reply["text"] = text;
            reply["entity"] = new JObject
            {
                ["type"] = type,
                ["id"] = entityId,
                ["number"] = number,
                ["version"] = VersionInTransaction(type, entityId)
            };
            RecordInTransaction(id, device, kind, userId, StoredDone, reply);
        }

        /// <summary>
        /// True while the edited invoice is still live and at the phone's version; read inside the
        /// save, on its transaction.
        /// </summary>
        private static bool InvoiceUnchanged(long invoiceId, long baseVersion)
        {
            byte? recycle = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices
                .Where(i => i.InvoiceID == invoiceId).Select(i => (byte?)i.Recycle).FirstOrDefault();
            return recycle == Exist && VersionInTransaction("Invoice", invoiceId) == baseVersion;
        }
    }
}
