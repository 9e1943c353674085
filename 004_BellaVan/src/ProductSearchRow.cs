/*
 * Plain data rows for product search: each ProductSearchField reads a ProductSearchRow through its
 * Get delegate, together with the shared ProductSearchLookups maps. ProductRepositoryStockRow
 * pairs a repository name with a count; neither class validates its values.
 */
using System.Dynamic;

namespace BellaVan
{
    public class ProductSearchRow
    {
        public long ProductID { get; set; }
        public long ProductCod { get; set; }
        public string ProductName { get; set; }
        public string ProductSerial { get; set; }
        /// <summary>
        /// FactoryID is an int, matching the key type of ProductSearchLookups.Factories.
        /// </summary>
        public int FactoryID { get; set; }
        public long ParentID { get; set; }
        public string ProductBarcod { get; set; }
        /// <summary>
        /// This is a byte, while ProductSearchLookups.Types is keyed by int, so the value widens
        /// implicitly when used as a key there.
        /// </summary>
        public byte ProductTypeID { get; set; }

        /// <summary>
        /// The unit IDs and unit counts are nullable, so a row may have no second or third unit,
        /// and readers must handle null.
        /// </summary>
        public int? UnitID1 { get; set; }
        public int? UnitID2 { get; set; }
        public int? UnitID3 { get; set; }
        public decimal? Unit2Count { get; set; }
        public decimal? Unit3Count { get; set; }
        public decimal SingleUnitPrice { get; set; }
        public decimal CooperationUnitPrice { get; set; }
        public decimal MajorUnitPrice { get; set; }
        public decimal AgencyUnitPrice { get; set; }
        public decimal PointOfOrder { get; set; }
        public decimal ProductDiscountAmount { get; set; }
        public decimal ProductDiscountAmountPercent { get; set; }
        public decimal UnitPriceSalesAmount { get; set; }
        public decimal UnitPriceSalesPercent { get; set; }
        public byte ProductFactoryType { get; set; }
        public string BarcodModel { get; set; }
        public byte SerialCharacterCount { get; set; }
        public bool SerialIsRequire { get; set; }
        public bool ShowInList { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Cost and stock values are nullable, so a product may carry no value for any of them.
        /// </summary>
        public decimal? WeightedAverage { get; set; }
        public decimal? LastPurchase { get; set; }
        public decimal? Fifo { get; set; }
        public decimal? Lifo { get; set; }
        public decimal? Stock { get; set; }


    }

    public class ProductRepositoryStockRow
    {
        public string RepositoryName { get; set; }
        public decimal Count { get; set; }
    }
}
