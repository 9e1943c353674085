namespace BellaVan
{
    /// <summary>موجودی اول دورهٔ یک کالا در یک انبار: تعداد در سه واحد و فی خرید (واحد اول).</summary>
    public class OpeningStockRow
    {
        public int RepositoryID { get; set; }
        public int RepositoryCod { get; set; }
        public string RepositoryName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Quantity2 { get; set; }
        public decimal Quantity3 { get; set; }
        public decimal UnitPrice { get; set; }

        /// <summary>مبلغ کل ردیف = تعداد واحد اول × فی.</summary>
        public decimal Total
        {
            get { return Quantity * UnitPrice; }
        }

        public bool HasAnyQuantity
        {
            get { return Quantity != 0 || Quantity2 != 0 || Quantity3 != 0; }
        }

        public OpeningStockRow Clone()
        {
            return (OpeningStockRow)MemberwiseClone();
        }
    }
}
