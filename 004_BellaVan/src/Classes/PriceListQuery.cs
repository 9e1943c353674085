/*
 * Plain data holders with public fields and no behavior: entries for kinds, groups and warehouses,
 * a set of query options, and result rows that carry prices keyed by integer.
 */
using System.Collections.Generic;

namespace BellaVan.Classes
{
    public class PriceListKind { public int Id; public string Name; }

    public class PriceListGroup
    {
        public long ID;
        public string Path;
        public int Depth;
    }

    public class PriceListWarehouse { public int ID; public string Name; }

    public class PriceListQuery
    {
        public long GroupID;
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<int> Kinds = new List<int>();
        public string Search = "";
        public int RepositoryID;
        public PriceListStock Stock;
        public PriceListSort Sort;
        public decimal AdjustPercent;
        public int Rounding;
        public bool HidePriceless;
        public bool NeedStock;
    }

    public class PriceListItem
    {
        public long ProductID;
        public long Code;
        public string Name;
        public string Barcode;
        public string Unit;
        public string Description;
        public long GroupID;
        public string GroupPath;
        public decimal Stock;
        public decimal PointOfOrder;
        /// <summary>
        /// Starts empty, so a new item holds no prices until entries are added.
        /// </summary>
        public Dictionary<int, decimal> Prices = new Dictionary<int, decimal>();
    }
}
