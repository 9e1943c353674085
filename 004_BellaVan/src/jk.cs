namespace BellaVan
{
    /// <summary>یک گروه سریال‌سازی فاکتور: جمع تعداد، مدل و کالای ردیف‌های هم‌کالا و هم‌مدل.</summary>
    public class jk<TCount, TModel, TProduct>
    {
        public jk(TCount totalCount, TModel productModel, TProduct productID)
        {
            TotalCount = totalCount;
            ProductModel = productModel;
            ProductID = productID;
        }

        public TCount TotalCount { get; private set; }
        public TModel ProductModel { get; private set; }
        public TProduct ProductID { get; private set; }
    }
}
