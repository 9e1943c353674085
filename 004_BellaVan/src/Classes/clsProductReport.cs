/*
 * Answers per-product report questions from the shared data context. It covers product types, the
 * unit price and invoice date of the latest invoice line of type 1 or type 2, a rank from
 * sp_ProductRanking and a total from sp_TotalProduct. Latest means the detail row with the highest
 * InvoiceDetailsID, not the newest InvoiceDate. A product with no matching row gives 0 or null.
 */
namespace BellaVan.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class clsProductReport
    {
        /// <summary>
        /// Same query as clsProduct.ProductTypeList: all types are loaded, then sorted by name in
        /// memory.
        /// </summary>
        internal static List<TblProductType> ProductFactoryTypeList()
        {
            List<TblProductType> ProductTypeList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProductTypes.ToList().OrderBy(tp => tp.ProductTypeName).ToList();

            return ProductTypeList;
        }

        /// <summary>
        /// Returns null when no type has the given ID.
        /// </summary>
        internal static TblProductType TblProductFactoryType(int ProductTypeID)
        {
            TblProductType ProductTypeList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProductTypes.Where(pid => pid.ProductTypeID == ProductTypeID).FirstOrDefault();

            return ProductTypeList;
        }

        /// <summary>
        /// Runs the same query twice, once to test for a row and once to read UnitPrice; a product
        /// never on a type-1 invoice gives 0.
        /// </summary>
        public decimal ProductLastBuyPrice(long ProductID)
        {
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() != null)
            {
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
            }
            else { return decimal.Zero; }
        }

        /// <summary>
        /// Same pattern as the buy price, but over type-2 invoice lines.
        /// </summary>
        public decimal ProductLastSalesPrice(long ProductID)
        {

            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() != null)
            {
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
            }
            else { return decimal.Zero; }
        }

        /// <summary>
        /// Returns the date of the invoice that owns the latest type-1 line, or null when there is
        /// none.
        /// </summary>
        public DateTime? ProductLastBuyDate(long ProductID)
        {
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() != null)
            {
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().TblInvoice.InvoiceDate;
            }
            else { return null; }
        }

        public DateTime? ProductLastSalesDate(long ProductID)
        {
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() != null)
            {
                return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().TblInvoice.InvoiceDate;
            }
            else { return null; }
        }

        /// <summary>
        /// The procedure's rows are filtered in memory after it runs; a product missing from them
        /// ranks 0.
        /// </summary>
        public long ProductRank(long ProductID)
        {
            var RankingResult = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ProductRanking().Where(pid => pid.ProductId == ProductID ).FirstOrDefault();
            if (RankingResult == null)
            {
                return 0;
            }
            return RankingResult.Rank.Value;
        }

        /// <summary>
        /// sp_TotalProduct is called with this ProductID, 0 and false, and its rows are filtered
        /// again by ProductId in memory. The total is cast to double, and no row gives 0.
        /// </summary>
        public double ProductTotalCount(long ProductID)
        {
            var ProductTotalCount = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_TotalProduct(ProductID, 0, false).Where(pid => pid.ProductId == ProductID).FirstOrDefault();
            if (ProductTotalCount != null)
            {
                return (double)ProductTotalCount.ProductTotalCount.Value;
            }
            return 0;
        }
    }
}
