/*
 * Plain data holder with settable properties and no behaviour. It carries one product's code,
 * prices and serial, quantity totals in three numbered pre-invoice and buy groups, and repository
 * details, all for report code to fill and read.
 */
namespace BellaVan.Forms_Report
{
    internal class clsProductTotalAmount
    {

        /// <summary>
        /// ProductCod is non-nullable while ProductId and ParentId are nullable, so a row can have
        /// a code without an id.
        /// </summary>
        public long ProductCod { get; set; }
        public decimal? LastSalesPrice { get; set; }
        public decimal? LastBuyePrice { get; set; }
        public string ProductSerial { get; set; }
        /// <summary>
        /// SingleUnitPrice is non-nullable and defaults to 0 when not set, unlike the nullable
        /// price fields.
        /// </summary>
        public decimal SingleUnitPrice { get; set; }
        /// <summary>
        /// A null total here stays distinct from a zero total.
        /// </summary>
        public decimal? TotalQuantityPreInvoice3 { get; set; }
        public decimal? TotalQuantityPreInvoice2 { get; set; }
        public decimal? TotalQuantityPreInvoice1 { get; set; }
        public decimal? TotalQuantityBuy3 { get; set; }
        public decimal? TotalQuantityBuy2 { get; set; }
        public decimal? TotalQuantityBuy1 { get; set; }
        public string RepositoryTel { get; set; }
        public string RepositoryName { get; set; }
        /// <summary>
        /// Both RepositoryID and RepositoryCod are nullable, so a row may have no repository.
        /// </summary>
        public int? RepositoryID { get; set; }
        public int? RepositoryCod { get; set; }
        /// <summary>
        /// TotalCount
        /// </summary>
        public decimal? ProductTotalCount { get; set; }
        public string productname { get; set; }
        public long? ProductId { get; set; }
        public long? ParentId { get; set; }
    }
}
