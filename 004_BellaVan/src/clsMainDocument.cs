/*
 * Creates main document rows and proposes the next document serial number through the shared
 * clsPublic data context. Each NewDocumentID overload inserts a TblMainDocument for the current
 * store, customer and reference type, submits it at once and returns the ID read back afterwards.
 */
using System;
using System.Linq;
using System.Data.Linq;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    public static class clsMainDocument
    {
        public static long NewDocumentID(Invoice_And_PayReceipt_Type RefrenceType, long CustomerID)
        {
                TblMainDocument tblMainDocument = new TblMainDocument() { StoreID = clsPublic.StoreId, CustomerID = CustomerID, RefrenceID = (short)RefrenceType };
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.InsertOnSubmit(tblMainDocument);
                // SubmitChanges sends every pending change on the shared context, not only this
                // new row.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                return tblMainDocument.MainDocumentID;
        }
        public static long NewDocumentID(Invoice_And_PayReceipt_Type Invoice_And_PayReceipt_Type, long CustomerID, long DocumentSerialNumber , long BankID)
		{
			TblMainDocument item = new TblMainDocument() { StoreID = clsPublic.StoreId, CustomerID = CustomerID, RefrenceID = (short)Invoice_And_PayReceipt_Type, DocumentSerialNumber = DocumentSerialNumber };
			clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.InsertOnSubmit(item);
			clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
          
            
			return item.MainDocumentID;
		}

        internal static long MaxDocumentSerialNumber()
        {
            long Max;
            try
            {
                // Example: a highest stored serial of 41 gives 42, while a highest of 0, or any
                // exception from the query, gives 1.
                Max = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.Max(mx => mx.DocumentSerialNumber);
                if (Max != 0)
                    Max += 1;
                else
                    Max = 1;
            }
            catch (Exception)
            {
                Max = 1;
            }
            // The proposed number is passed to ReserveNumber under the "MainDocumentSerial" key,
            // and that call's result is what gets returned.
            return clsNetworkDb.ReserveNumber("MainDocumentSerial", Max);
        }
    }
}
