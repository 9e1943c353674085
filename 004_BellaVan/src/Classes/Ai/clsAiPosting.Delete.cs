using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Classes.Mobile;

namespace BellaVan.Classes.Ai
{
    internal static partial class clsAiPosting
    {
        /// <summary>
        /// Deletes a record the way the desktop does, inside the caller's save. Kind 1 is an
        /// invoice; false when the record is missing or already gone.
        /// </summary>
        internal static bool DeleteRecord(byte kind, long id)
        {
            if (kind != 1) return false;
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            TblInvoice invoice = db.TblInvoices.FirstOrDefault(i => i.InvoiceID == id);
            if (invoice == null) return false;
            db.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, invoice);
            if (invoice.Recycle != (byte)Recycle.Valid) return false;
            // The invoice and its main document are marked deleted and the audit row records it,
            // as a correction closes its original.
            invoice.Recycle = (byte)Recycle.Deleted;
            TblMainDocument main = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == invoice.MainDocumentID);
            if (main != null) main.Recycle = (byte)Recycle.Deleted;
            db.TblRecycles.InsertOnSubmit(new TblRecycle
            {
                ComputerName = Environment.MachineName,
                DocumetMainIDAfterEdit = 0,
                DocumetMainIDBeforeEdit = invoice.InvoiceID,
                RecycleDateTime = DateTime.Now,
                RecycleType = (int)Recycle.Delete,
                RefrenceID = invoice.InvoiceType,
                UserID = clsPublic.shortUserID
            });
            // Submitted first, so the removal of the automatic document sees the invoice deleted.
            db.SubmitChanges();
            new clsAccount().Invoice_AccountingDocumentAtumatic(0, (Invoice_And_PayReceipt_Type)invoice.InvoiceType,
                invoice.InvoiceID, Document_Type.Delete);
            clsMobileSerials.Delete(invoice.InvoiceID);
            return true;
        }

        /// <summary>
        /// Deletes an invoice with its manual (Automatic 0), still valid receipt and payment
        /// documents; null when the invoice was not deleted.
        /// </summary>
        internal static string DeleteInvoiceWithReceipts(long invoiceId)
        {
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // ToList runs the query before the invoice is deleted.
            List<TblAccount> receipts = db.TblAccounts.Where(a => a.DraftID == invoiceId && a.Automatic == 0
                                                                   && a.Recycle == (byte)Recycle.Valid).ToList();
            if (!DeleteRecord(1, invoiceId)) return null;
            foreach (TblAccount receipt in receipts)
            {
                receipt.Recycle = (byte)Recycle.Deleted;
                TblMainDocument main = db.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == receipt.MainDocumentID);
                if (main != null) main.Recycle = (byte)Recycle.Deleted;
            }
            db.SubmitChanges();
            return "فاکتور و " + receipts.Count + " سند دریافت/پرداخت آن حذف شد.";
        }
    }
}
