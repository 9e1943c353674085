namespace BellaVan.Classes
{
    partial class clsProduct
    {
        /// <summary>
        /// TblProduct.ProductTypeID where it matters to stock: 1 goods, 2 discount item, and the
        /// types from service through serial tracking (3 to 5) that move no stock.
        /// </summary>
        internal enum ProductType : byte
        {
            service = 3,
            serialTracking = 5
        }
    }
}
